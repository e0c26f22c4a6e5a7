/*
 * Loads portal licenses from .kapl files, or from an XML string through GetLicense, and casts the
 * deserialized License to PortalLicense.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Loader
{
    public class PortalLicenseLoader : LicenseLoader
    {
        public PortalLicenseLoader(string publicKey) : base(publicKey)
        {
            LicenseFileExtension = "kapl";
        }

        public override License Deserialize(StringReader reader)
        {
            var deserializer = new XmlSerializer(typeof(License));
            return (PortalLicense)deserializer.Deserialize(reader);
        }

        public License GetLicense(string licenseString)
        {
            // Any failure yields null, whether the text is empty or malformed, the signature is
            // bad or deserialization fails, so callers cannot tell which check failed.
            try
            {
                var doc = CreateDocumentFromXml(licenseString);

                if (!IsValidDocument(doc))
                    return null;

                return LoadLicense(doc);
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
