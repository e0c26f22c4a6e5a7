/*
 * Verifies and deserializes an entitlement XML string into an Entitlement object. Build rejects
 * null or empty input, parses the text with the base class's CreateDocumentFromXml, and returns
 * null when the root element is not named entitlement. A document that fails IsValidDocument is
 * reported as an invalid signature. Only a document that passes is handed to LoadEntitlement,
 * which writes it back to text and runs XmlSerializer over it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Loader
{
    public class EntitlementLoader: Loader
    {
        public EntitlementLoader(string publicKey)
            : base(publicKey)
        {
            // Points at the sig-prefixed Signature element directly under the entitlement root,
            // which is where ModuleLicense.Sign appends each entitlement's signature.
            this.SignaturePath =
                "/entitlement/sig:Signature";
        }

        public Evmeto.Management.Common.Licensing.Model.Entitlement Build(string entitlementXml)
        {
            if (string.IsNullOrEmpty(entitlementXml))
            {
                throw LicensingExceptionFactory.InvalidLicenseStringFormat();
            }

            var doc = CreateDocumentFromXml(entitlementXml);

            // A relative name evaluated from the document node matches only the root element, so a
            // well-formed document with another root gives null instead of an exception.
            if (doc.SelectSingleNode("entitlement") == null)
            {
                return null;
            }

            if (!IsValidDocument(doc))
            {
                throw LicensingExceptionFactory.EntitlementInvalidSignature();
            }

            return this.LoadEntitlement(doc);
        }

        private Evmeto.Management.Common.Licensing.Model.Entitlement LoadEntitlement(XmlDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            using (var sw = new StringWriter())
            {
                using (var xw = new XmlTextWriter(sw))
                {
                    doc.WriteTo(xw);
                }

                using (var sr = new StringReader(sw.ToString()))
                {
                    XmlSerializer serializer =
                        new XmlSerializer(typeof (Evmeto.Management.Common.Licensing.Model.Entitlement));

                    return (Evmeto.Management.Common.Licensing.Model.Entitlement) serializer.Deserialize(sr);
                }
            }
        }
    }
}
