/*
 * Turns signed XML license documents into License objects; the XML can come from a file, a
 * directory of .kal files or a string. Each path loads the XML with whitespace preserved and
 * returns null when the root element is not named "license". It then verifies the XML digital
 * signature against the RSA public key given to the constructor, and only after that deserializes
 * the document with XmlSerializer. A failed signature check throws ApplicationException instead of
 * returning null, so one bad file in a directory stops GetLicenses entirely.
 */
using Evmeto.Management.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.Management
{
    public class LicenseLoader
    {
        /// <summary>
        /// RSA public key in the XML form read by FromXmlString; it is loaded into a new provider
        /// on every signature check.
        /// </summary>
        private readonly string _publicKey;

        public LicenseLoader(string publicKey)
        {
            _publicKey = publicKey;
        }

        public License Build(string licenseFile)
        {
            if (string.IsNullOrEmpty(licenseFile)) { throw new ArgumentException("licenseFile"); }

            var doc = CreateDocument(licenseFile);
            // A document whose root element isn't "license" yields null instead of an error, and
            // GetLicenses drops such results.
            if (doc.SelectSingleNode("license") == null) { return null; }
            if (!IsValidDocument(doc)) { throw new ApplicationException($"License has invalid signature. License file: {licenseFile}. Contact support@vendor.example for assistance."); }
            return LoadLicense(doc);
        }

        public License BuildFromXml(string licenseXml)
        {
            if (string.IsNullOrEmpty(licenseXml)) { throw new ArgumentException("licenseXml"); }

            var doc = CreateDocumentFromXml(licenseXml);
            if (doc.SelectSingleNode("license") == null) { return null; }
            if (!IsValidDocument(doc)) { throw new ApplicationException("License has invalid signature. Contact support@vendor.example for assistance."); }
            return LoadLicense(doc);
        }

        public IEnumerable<License> GetLicenses(string licensesPath)
        {
            if (string.IsNullOrEmpty(licensesPath)) { throw new ArgumentException("licensesPath"); }

            // Only the top level of the directory is searched. Build runs for each file in turn,
            // so a missing, unparsable or badly signed file throws and aborts the whole list.
            // ToList forces every file to be read here rather than lazily by the caller.
            return Directory.GetFiles(licensesPath, "*.kal").Select(Build).Where(license => license != null).ToList();
        }

        public License GetLicenseFromXml(string licenseXml)
        {
            if (string.IsNullOrEmpty(licenseXml)) { throw new ArgumentException("licenseXml"); }

            return BuildFromXml(licenseXml);
        }

        private XmlDocument CreateDocument(string licenseFile)
        {
            if (string.IsNullOrEmpty(licenseFile)) { throw new ArgumentException("licenseFile"); }

            // PreserveWhitespace must stay true because the signature digest is computed over the
            // exact text; dropping whitespace would change it and make CheckSignature fail.
            var doc = new XmlDocument { PreserveWhitespace = true };

            try
            {
                doc.Load(licenseFile);
            }
            catch (FileNotFoundException ex)
            {
                throw new ApplicationException("License was not found. Contact support@vendor.example for assistance.", ex);
            }

            return doc;
        }

        private XmlDocument CreateDocumentFromXml(string licenseXml)
        {
            if (string.IsNullOrEmpty(licenseXml)) { throw new ArgumentException("licenseXml"); }

            var doc = new XmlDocument { PreserveWhitespace = true };

            try
            {
                doc.LoadXml(licenseXml);
            }
            catch (FileNotFoundException ex)
            {
                throw new ApplicationException("License was not found. Contact support@vendor.example for assistance.", ex);
            }

            return doc;
        }

        private bool IsValidDocument(XmlDocument doc)
        {
            if (doc == null) { throw new ArgumentException("doc"); }

            var key = new System.Security.Cryptography.RSACryptoServiceProvider();
            key.FromXmlString(_publicKey);
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("sig", "http://www.w3.org/2000/09/xmldsig#");
            var signedXml = new SignedXml(doc);
            // The first Signature element in the XMLDSig namespace anywhere in the document is
            // used, and a document without one is reported as invalid.
            if (!(doc.SelectSingleNode("//sig:Signature", nsmgr) is XmlElement signatureElement)) { return false; }
            signedXml.LoadXml(signatureElement);
            // Both conditions are needed: CheckSignature only proves that whatever the signature
            // references is intact, while CoversDocumentElement makes sure that what it references
            // is the whole license.
            return signedXml.CheckSignature(key) && CoversDocumentElement(signedXml, doc);
        }

        private static bool CoversDocumentElement(SignedXml signedXml, XmlDocument doc)
        {
            // An empty Uri references the entire document, and "#id" counts only when that id
            // resolves to the root element itself. References with a null Uri are skipped; if none
            // qualifies, the signature covers only part of the document and the license is
            // rejected.
            foreach (Reference reference in signedXml.SignedInfo.References)
            {
                var uri = reference.Uri;
                if (uri == null) { continue; }
                if (uri.Length == 0) { return true; }
                if (uri.StartsWith("#", StringComparison.Ordinal) && ReferenceEquals(signedXml.GetIdElement(doc, uri.Substring(1)), doc.DocumentElement)) { return true; }
            }

            return false;
        }

        private License LoadLicense(XmlDocument doc)
        {
            if (doc == null) { throw new ArgumentException("doc"); }

            // The document is written out to a string and read back because XmlSerializer
            // deserializes from a reader, and the root element must fit the serialization mapping
            // of License.
            using (var ms = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(ms))
                {
                    doc.WriteTo(writer);
                }

                using (System.IO.TextReader textReader = new StringReader(ms.ToString()))
                {
                    var serializer = new XmlSerializer(typeof(License));

                    return (License)serializer.Deserialize(textReader);
                }
            }
        }
    }
}
