/*
 * Loads runbook studio licenses from .kasl files by deserializing the XML as License and casting
 * it to RunbookStudioLicense, so LoadLicense returns null for documents of another license type.
 */
using System.IO;
using System.Xml.Serialization;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Loader
{
    public class RunbookStudioLicenseLoader : LicenseLoader
    {
        public RunbookStudioLicenseLoader(string publicKey) : base(publicKey)
        {
            LicenseFileExtension = "kasl";
        }

        public override License Deserialize(StringReader reader)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(License));
            return (RunbookStudioLicense)deserializer.Deserialize(reader);
        }
    }
}
