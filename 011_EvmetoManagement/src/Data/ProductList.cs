using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Evmeto.Management.Data
{
    /// <summary>
    /// Data Contract for a list of Evmeto Runbook Designer Products.
    /// </summary>
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class ProductList
    {
        /// <summary>
        /// Default constructor for Collection of <see cref="Product"/> objects.
        /// </summary>
        public ProductList()
        {
            // Each product element is added to this list as inline children of products; with none
            // present the list stays empty.
            Products = new List<Product>();
        }

        /// <summary>
        /// Container holder for list of <see cref="Product"/> objects
        /// </summary>
        [XmlElement("product")]
        public List<Product> Products { get; set; }
        
    }
}
