/*
 * Loads module licenses from .kaml files by deserializing the XML as License and casting the
 * result to ModuleLicense; any other result throws InvalidCastException, which LoadLicense turns
 * into null.
 */
using System.IO;
using System.Xml.Serialization;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Loader
{
    public class ModuleLicenseLoader : LicenseLoader
    {
        public ModuleLicenseLoader(string publicKey) : base(publicKey)
        {
            LicenseFileExtension = "kaml";
        }

        public override License Deserialize(StringReader reader)
        {
            var deserializer = new XmlSerializer(typeof(License));
            return (ModuleLicense)deserializer.Deserialize(reader);
        }
    }
}
