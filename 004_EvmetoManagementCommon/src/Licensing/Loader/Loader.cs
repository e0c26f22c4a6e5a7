/*
 * Base for license loaders. It parses XML from a file or a string into an XmlDocument, mapping
 * parse failures to LicensingException. It also verifies the XML digital signature at
 * SignaturePath against the RSA public key given to the constructor. SignaturePath must be set
 * before IsValidDocument runs.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Evmeto.Management.Common.Exception;

namespace Evmeto.Management.Common.Licensing.Loader
{
    /// <summary>
    /// Handle the signing of a Xml file with a private key
    /// Verify that Xml file signature matches the corresponding public key
    /// </summary>
    public abstract class Loader
    {
        /// <summary>
        /// XPath to the signature element, written with the sig prefix that IsValidDocument binds
        /// to the XML-DSig namespace.
        /// </summary>
        protected string SignaturePath;
        protected readonly string PublicKey;
        protected Loader(string publicKey)
        {
            PublicKey = publicKey;
        }

        protected XmlDocument CreateDocumentFromFile(String licenseFile)
        {
            if (String.IsNullOrEmpty(licenseFile))
                throw new ArgumentNullException("licenseFile");

            // PreserveWhitespace keeps the text exactly as it was signed; dropping whitespace
            // would change the digest and make CheckSignature fail. A null XmlResolver stops
            // external resources from being fetched during loading.
            var doc = new XmlDocument {PreserveWhitespace = true, XmlResolver = null};

            // Other I/O errors, such as a missing directory or denied access, are not caught and
            // reach the caller unchanged.
            try
            {
                doc.Load(licenseFile);
            }
            catch (System.IO.FileNotFoundException)
            {
                throw LicensingExceptionFactory.LicenseNotFound();
            }
            catch(XmlException)
            {
                throw LicensingExceptionFactory.InvalidLicenseFileFormat(licenseFile);
            }

            return doc;
        }

        protected XmlDocument CreateDocumentFromXml(String entitlementXml)
        {
            // Null or empty input is reported as a format error, not as an ArgumentNullException.
            if (String.IsNullOrEmpty(entitlementXml))
                throw LicensingExceptionFactory.InvalidLicenseStringFormat();

            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };

            try
            {
                doc.LoadXml(entitlementXml);
            }
            catch (System.IO.FileNotFoundException)
            {
                throw LicensingExceptionFactory.LicenseNotFound();
            }
            catch (XmlException)
            {
                throw LicensingExceptionFactory.InvalidLicenseStringFormat();
            }

            return doc;
        }

        protected bool IsValidDocument(XmlDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");

            // Retrieve public key and declare an instance of a cryptographic SignedXml class
            var key = new RSACryptoServiceProvider();
            // PublicKey must be an RSA key in .NET XML key format, or FromXmlString throws
            // CryptographicException.
            key.FromXmlString(PublicKey);

            var nsManager = new XmlNamespaceManager(doc.NameTable);
            nsManager.AddNamespace("sig", "http://www.w3.org/2000/09/xmldsig#");

            var signedXml = new SignedXml(doc);

            var signatureElement = (XmlElement) doc.SelectSingleNode(SignaturePath, nsManager);
            // When the document has no element at SignaturePath, the method answers false rather
            // than throwing.
            if (signatureElement == null)
            {
                // Signature is invalid
                return false;
            }

            // Load the signature 
            signedXml.LoadXml(signatureElement);

            // Verify the XML signature
            return signedXml.CheckSignature(key);
        }
    }
}
