/*
 * Lets XmlSerializer write each Azure subscription as a repeated subscription element inside the
 * parent element, and the constructor starts with an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A collection of Azure subscriptions
    /// </summary>
    [XmlType]
    public class SubscriptionList
    {
        public SubscriptionList()
        {
            Subscriptions = new List<AzureSubscription>();
        }

        [XmlElement("subscription")]
        public List<AzureSubscription> Subscriptions { get; set; }
    }
}
