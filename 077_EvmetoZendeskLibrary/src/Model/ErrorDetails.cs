using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Represents a collection of error messages.
    /// </summary>
    public class ErrorDetails
    {
        /// <summary>
        /// Gets or sets the json base.
        /// </summary>
        /// <value>
        /// The json base.
        /// </value>
        [JsonProperty("base")]
        public IList<ErrorDetail> Base { get; set; }
    }
}
