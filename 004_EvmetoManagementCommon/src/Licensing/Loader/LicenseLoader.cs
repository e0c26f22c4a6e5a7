/*
 * Turns signed license XML files into License objects. Build loads a file, requires a root license
 * element, checks the signature against the public key and deserializes the document through the
 * subclass's Deserialize. GetLicenses runs Build on each file in a folder that has the subclass's
 * extension. The base constructor fixes where the signature is found, and each subclass sets
 * LicenseFileExtension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Loader
{
    /// <summary>
    /// Load license and verify its signature
    /// </summary>
    public abstract class LicenseLoader : Loader
    {
        protected string LicenseFileExtension;

        public abstract License Deserialize(StringReader reader);
        protected LicenseLoader(string publicKey) : base(publicKey)
        {
            SignaturePath = "/license/sig:Signature";
        }

        public License LoadLicense(XmlDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");

            License license;
            try
            {
                // Writes the document back to text because Deserialize reads from a StringReader.
                // A failure while writing, deserializing or casting to the subclass's type yields
                // null instead of an exception.
                using (var stringWriter = new StringWriter())
                {
                    using (var xmlTextWriter = new XmlTextWriter(stringWriter))
                    {
                        doc.WriteTo(xmlTextWriter);
                    }

                    using (var reader = new StringReader(stringWriter.ToString()))
                    {
                        license = Deserialize(reader);
                    }
                }
            }
            catch (System.Exception)
            {
                return null;
            }

            return license;
        }

        public License Build(string licenseFile)
        {
            if (string.IsNullOrEmpty(licenseFile))    
                throw new ArgumentNullException("licenseFile");

            var license = CreateDocumentFromFile(licenseFile);

            // A well-formed file whose root element is not license yields null without a signature
            // check.
            if(license.SelectSingleNode("license") == null) return null;

            if (! IsValidDocument(license))
                throw LicensingExceptionFactory.LicenseInvalidSignature(licenseFile);

            // Can still return null if a correctly signed document fails to deserialize.
            return LoadLicense(license);
        }

        public IEnumerable<License> GetLicenses(string licensesPath)
        {
            if (string.IsNullOrEmpty(licensesPath))
                throw new ArgumentNullException("licensesPath");
             
            // Lazy: each file is built only as the result is enumerated. A missing, malformed or
            // badly signed file throws during enumeration and ends it, and files that yield null
            // are dropped.
            return Directory.GetFiles(licensesPath, "*." + LicenseFileExtension)
                .Select(Build)
                .Where(license => license != null);
        }
   }
}
