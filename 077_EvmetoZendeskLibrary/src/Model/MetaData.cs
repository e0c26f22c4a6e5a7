using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Metadata of a comment.
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// The custom metadata.
        /// </summary>
        [JsonProperty("custom")]
        public Custom Custom { get; set; }

        /// <summary>
        /// The system metadata.
        /// </summary>
        [JsonProperty("system")]
        public System System { get; set; }
    }

    /// <summary>
    /// Contains the custom value 
    /// </summary>
    public class Custom
    {
        /// <summary>
        /// Provides the total amount of time spent working on a ticket for closed or solved tickets.
        /// </summary>
        [JsonProperty("time_spent")]
        public string TimeSpent { get; set; }
    }

    /// <summary>
    /// The system 
    /// </summary>
    public class System
    {
        /// <summary>
        /// The client IP address that executed the request. 
        /// </summary>
        [JsonProperty("ip_address")]
        public string IpAddress { get; set; }
    }
}
