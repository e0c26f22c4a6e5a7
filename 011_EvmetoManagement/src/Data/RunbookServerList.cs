using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Data
{
    /// <summary>
    /// Container class for List of strings representing Runbook Servers
    /// </summary>
    public class RunbookServerList
    {
        /// <summary>
        /// Default Constructor that just instantiates the list
        /// </summary>
        public RunbookServerList()
        {
            // One string per runbookserver element, kept in document order with duplicates; none
            // present leaves it empty.
            Servers = new List<string>();
        }

        /// <summary>
        /// Property holding the list of servers as strings
        /// </summary>
        [XmlElement("runbookserver")]
        public List<string> Servers { get; set; }
    }
}
