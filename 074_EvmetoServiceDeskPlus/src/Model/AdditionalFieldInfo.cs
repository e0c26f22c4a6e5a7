using System.Collections.Generic;
using EnsureThat;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// A list of fields
    /// </summary>
    [JsonConverter(typeof(AdditionalFieldInfoConverter))]
    internal sealed class AdditionalFieldInfo
    {
        /// <summary>
        /// Fields are keyed by name in a sorted dictionary, so adding a field whose name already
        /// exists replaces the earlier one rather than adding a second entry.
        /// </summary>
        private readonly ResourceFieldCollection _requestFields;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalFieldInfo" /> class.
        /// </summary>
        public AdditionalFieldInfo()
        {
            _requestFields = new ResourceFieldCollection();
        }

        /// <summary>
        /// Gets a list of fields for requests
        /// </summary>
        [JsonProperty("request")]
        public IReadOnlyCollection<ResourceFieldInfo> Request => _requestFields;

        /// <summary>
        /// Adds the request fields.
        /// </summary>
        /// <param name="items">The items.</param>
        public void AddRequestFields(IEnumerable<ResourceFieldInfo> items)
        {
            // Items with duplicate names overwrite each other; the last one in the sequence wins.
            _requestFields.AddRange(items);
        }

        /// <summary>
        /// Adds the request field.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddRequestField(ResourceFieldInfo item)
        {
            // A field with the same name as an existing one replaces it.
            _requestFields.Add(item);
        }
    }
}
