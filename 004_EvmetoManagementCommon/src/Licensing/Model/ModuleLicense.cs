/*
 * Holds a list of modules, each with its own entitlement. GetModuleEntitlement looks up a module's
 * entitlement by id, and GetComment renders a text summary of the license. Sign expects xmlDoc to
 * be this license in serialized form, with entitlement elements under /license/modules/module
 * whose id child holds the module id. For each module it copies the matching entitlement into its
 * own document and signs it with an enveloped XML-DSig signature. The Signature element is then
 * imported back and appended inside the original entitlement node, so each entitlement can later
 * be verified on its own.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A module license - contains a list of modules
    /// </summary>
    [XmlType("modulelicense")]
    public class ModuleLicense: License
    {
        public ModuleLicense()
        {
            ModuleList = new ModuleList();
        }

        [XmlElement("modules")]
        public ModuleList ModuleList { get; set; }

        /// <summary>
        /// Matches ids case-insensitively under the current culture, and the first match wins. A
        /// moduleId of "MOD1" finds a module whose Id is "mod1". Returns null when nothing matches.
        /// </summary>
        public Entitlement GetModuleEntitlement(string moduleId)
        {
            return
                ModuleList.Modules.Where(m => string.Equals(m.Id, moduleId,
                        System.StringComparison.CurrentCultureIgnoreCase))
                    .Select(x => x.Entitlement)
                    .FirstOrDefault();
        }

        public override void Sign(XmlDocument xmlDoc, System.Security.Cryptography.AsymmetricAlgorithm key)
        {
            // Sign each module
            foreach (var module in ModuleList.Modules)
            {
                XmlNode entitlement = FindEntitlementNode(xmlDoc, module.Id);

                // Reloading the entitlement's OuterXml makes the entitlement the root of a
                // separate document, so the signature covers that entitlement alone. Whitespace is
                // dropped before signing.
                var node = new XmlDocument {PreserveWhitespace = false};
                node.LoadXml(entitlement.OuterXml);

                // Sign the XML that represents the entitlement
                var signedXml = new SignedXml(node);
                signedXml.SigningKey = key;

                // Populate the reference object with no URI since it's enveloped
                var reference = new Reference();
                // An empty URI refers to the whole document, which here is just the entitlement
                // copy. The enveloped transform leaves the Signature element out of the digest, so
                // appending it afterwards keeps the signature verifiable.
                reference.Uri = "";

                // Add an enveloped transformation to the reference.
                var env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);

                // Add the reference to the SignedXml object.
                signedXml.AddReference(reference);

                // Compute the signature
                signedXml.ComputeSignature();

                XmlElement xmlDigitalSignature = signedXml.GetXml();
                if (entitlement != null)
                {
                    // The signature element belongs to the copy document, so it must be imported
                    // into xmlDoc before it can be appended. The deep import brings along all its
                    // children.
                    entitlement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
                }
            }
        }

        /// <summary>
        /// Compares id text exactly and case-sensitively, unlike GetModuleEntitlement, and a null
        /// moduleId is compared as an empty string. Returns the first entitlement with a matching
        /// id child, or null when none has one.
        /// </summary>
        private static XmlNode FindEntitlementNode(XmlDocument xmlDoc, string moduleId)
        {
            XmlNodeList candidates = xmlDoc.SelectNodes("/license/modules/module/entitlement");
            if (candidates == null)
            {
                return null;
            }

            foreach (XmlNode candidate in candidates)
            {
                foreach (XmlNode idNode in candidate.SelectNodes("id"))
                {
                    if (idNode.InnerText == (moduleId ?? string.Empty))
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A null ExpiryDate prints as empty text. Subscriptions are listed only for
        /// AzureSubscription modules and tenants only for Tenant modules; other types show name,
        /// type and expiry alone.
        /// </summary>
        public override string GetComment()
        {
            string comment = "\r\n" + "******************************************************************************************" + "\r\n"
+ "\r\nEvmeto Licence subject to Evmeto End User Licence Agreement\r\n\r\nLicense Id: " + this.Id + "\r\n" 
+ "Date: " + this.CreatedDate.ToString("yyyy-MM-dd") + "\r\n"
+ "Company Name: " + Company.Name + "\r\n";

            comment += "Modules:\r\n";
            foreach (var module in ModuleList.Modules)
            {
                comment += "\tName: " + module.Name + "\r\n";
                comment += "\tType: " + module.Type.ToString() + "\r\n";
                comment += "\tSubscription Expiry Date: " + module.ExpiryDate.ToString() + "\r\n";

                if (module.Type == ModuleLicenseType.AzureSubscription)
                {
                    comment += "\tSubscriptions:\r\n";
                    foreach (var subscription in module.SubscriptionList.Subscriptions)
                    {
                        comment += "\t\t" + subscription.Id + "\r\n";
                    }
                }

                if (module.Type == ModuleLicenseType.Tenant)
                {
                    comment += "\tTenants:\r\n";
                    foreach (var tenant in module.TenantList.Tenants)
                    {
                        comment += "\t\t" + tenant.Id + "\r\n";
                    }
                }

                comment += "\r\n";
            }

            comment += "******************************************************************************************" + "\r\n";
            return comment;
        }
    }
}
