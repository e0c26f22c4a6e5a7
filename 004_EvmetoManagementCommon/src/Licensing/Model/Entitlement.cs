using System;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A module's entitlement; ModuleLicense signs each one on its own so that it can be handed
    /// out and verified as a licence key.
    /// </summary>
    [XmlType("entitlement")]
    public class Entitlement
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("expirydate")]
        public DateTime? ExpiryDate { get; set; }
    }
}
