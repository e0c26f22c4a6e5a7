using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    /// <summary>
    /// JSON response from Orchestrator. The data is wrapped in a "Value" element.
    /// </summary>
    /// <typeparam name="T">The type of the records.</typeparam>
    internal class GetResponse<T>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        [JsonProperty(PropertyName = "Value")]
        public List<T> Items { get; set; }

        #endregion
    }
}
