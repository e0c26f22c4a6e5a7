/*
 * Lets XmlSerializer write each module as a repeated module element, and the constructor starts
 * with an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A collection of modules
    /// </summary>
    [XmlType]
    public class ModuleList
    {
        public ModuleList()
        {
            Modules = new List<Module>();
        }

        [XmlElement("module")]
        public List<Module> Modules { get; set; }
    }
}
