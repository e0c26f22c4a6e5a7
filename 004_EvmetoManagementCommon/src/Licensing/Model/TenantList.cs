using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A collection of Azure tenants
    /// </summary>
    [XmlType]
    public class TenantList
    {
        /// <summary>
        /// Tenants starts as an empty list, so an object built in code never holds a null list.
        /// </summary>
        public TenantList()
        {
            Tenants = new List<Tenant>();
        }

        /// <summary>
        /// Each tenant is written as a repeated "tenant" element directly inside the list, with no
        /// wrapping element.
        /// </summary>
        [XmlElement("tenant")]
        public List<Tenant> Tenants { get; set; }
    }
}
