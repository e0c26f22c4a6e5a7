/*
 * Wraps a SharePoint UserCreationInformation around a login name fixed at construction, lets
 * callers set email and title, and converts implicitly so the wrapper can be passed wherever a
 * UserCreationInformation is expected.
 */
using Microsoft.SharePoint.Client;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class AddUserProperties
    {
        /// <summary>
        /// Every property reads and writes this object, and the implicit conversion returns this
        /// same instance, so setters called after a conversion still change what the caller holds.
        /// </summary>
        private readonly UserCreationInformation _info = new UserCreationInformation();

        /// <param name="encodedLoginName">The claims encoded login name.</param>
        public AddUserProperties(string encodedLoginName)
        {
            _info.LoginName = encodedLoginName;
        }

        public string LoginName
        {
            get { return _info.LoginName; }
        }

        public string Email
        {
            get { return _info.Email; }
            set { _info.Email = value; }
        }

        public string Title
        {
            get { return _info.Title; }
            set { _info.Title = value; }
        }

        public static implicit operator UserCreationInformation(AddUserProperties properties)
        {
            return properties._info;
        }
    }
}
