using System.Linq;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Gets or Sets Source
    /// </summary>
    public class Source
    {
        /// <summary>
        /// Null when the response omits "from".
        /// </summary>
        [JsonProperty("from")]
        public From From { get; set; }
    }
}
