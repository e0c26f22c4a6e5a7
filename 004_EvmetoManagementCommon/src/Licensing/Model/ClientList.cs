using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// The client machines a licence names, matched by hardware id
    /// </summary>
    [XmlType]
    public class ClientList
    {
        public ClientList()
        {
            Clients = new List<Client>();
        }

        [XmlElement("client")]
        public List<Client> Clients { get; set; }
    }

    [XmlType]
    public class Client
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("fqdn")]
        public string Fqdn { get; set; }
    }
}
