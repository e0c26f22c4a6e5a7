using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// The servers a licence names, matched by machine UUID
    /// </summary>
    [XmlType]
    public class ServerList
    {
        public ServerList()
        {
            Servers = new List<Server>();
        }

        [XmlElement("server")]
        public List<Server> Servers { get; set; }
    }

    [XmlType]
    public class Server
    {
        [XmlElement("id")]
        public string Id { get; set; }
    }
}
