using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using Evmeto.Management.Data;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// Base of the signed licences. The loaders read every file as License under the "license"
    /// root; xsi:type names the concrete licence.
    /// </summary>
    [XmlRoot("license")]
    [XmlInclude(typeof(ModuleLicense))]
    [XmlInclude(typeof(RunbookStudioLicense))]
    [XmlInclude(typeof(PortalLicense))]
    public abstract class License
    {
        protected License()
        {
            Company = new Company();
        }

        [XmlAttribute("id")]
        public Guid Id { get; set; }

        [XmlElement("createddate")]
        public DateTime CreatedDate { get; set; }

        [XmlElement("company")]
        public Company Company { get; set; }

        public abstract void Sign(XmlDocument xmlDoc, AsymmetricAlgorithm key);

        public abstract string GetComment();
    }
}
