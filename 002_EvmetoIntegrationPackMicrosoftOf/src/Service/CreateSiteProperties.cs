/*
 * Wraps a SharePoint WebCreationInformation for creating a site, exposes its fields as properties,
 * and converts implicitly so the wrapper can be handed straight to the client library.
 */
using Microsoft.SharePoint.Client;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class CreateSiteProperties
    {
        public string UrlName
        {
            get { return _info.Url; }
            set { _info.Url = value; }
        }

        public string Title
        {
            get { return _info.Title; }
            set { _info.Title = value; }
        }

        public string Description
        {
            get { return _info.Description; }
            set { _info.Description = value; }
        }

        public string WebTemplate
        {
            get { return _info.WebTemplate; }
            set { _info.WebTemplate = value; }
        }

        public uint Language
        {
            // The client library stores the language as an int; an LCID such as 1033 passes
            // through both casts unchanged.
            get { return (uint) _info.Language; }
            set { _info.Language = (int) value; }
        }

        public bool UseSamePermissionsAsParentSite
        {
            get { return _info.UseSamePermissionsAsParentSite; }
            set { _info.UseSamePermissionsAsParentSite = value; }
        }

        public static implicit operator WebCreationInformation(CreateSiteProperties properties)
        {
            return properties._info;
        }

        #region Private fields

        /// <summary>
        /// Created once per instance; the implicit conversion returns this same object.
        /// </summary>
        readonly WebCreationInformation _info = new WebCreationInformation();

        #endregion
    }
}
