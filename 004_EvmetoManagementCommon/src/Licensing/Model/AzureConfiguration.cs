using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// The Azure subscriptions a Runbook Studio licence covers
    /// </summary>
    [XmlType]
    public class AzureConfiguration
    {
        public AzureConfiguration()
        {
            Subscriptions = new List<AzureSubscription>();
        }

        [XmlElement("subscription")]
        public List<AzureSubscription> Subscriptions { get; set; }
    }
}
