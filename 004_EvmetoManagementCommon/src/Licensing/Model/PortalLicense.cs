using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A license for the Automation Portal
    /// </summary>
    [XmlType("portallicense")]
    public class PortalLicense : License
    {
        [XmlElement("users")]
        public int UserCount { get; set; }

        public override void Sign(XmlDocument xmlDoc, AsymmetricAlgorithm key)
        {
            // This licence type adds no signature to the document.
        }

        public override string GetComment()
        {
            return "\r\nLicense Id: " + Id + "\r\nDate: " + CreatedDate.ToString("yyyy-MM-dd") + "\r\nCompany Name: " + Company.Name + "\r\nUsers: " + UserCount + "\r\n";
        }
    }
}
