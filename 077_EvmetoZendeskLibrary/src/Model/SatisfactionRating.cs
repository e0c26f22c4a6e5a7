using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Score stays text rather than an enum, so any score string the service sends deserializes.
    /// </summary>
    public class SatisfactionRating
    {
        /// <summary>
        /// The end user's satisfaction with an agent's handling of the ticket
        /// </summary>
        [JsonProperty("score")]
        public string Score { get; set; }

        /// <summary>
        /// Any comment received from the end user with the satisfaction rating
        /// </summary>
        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
