/*
 * Holds the metadata of one business-object field as read from JSON. Both value mappers switch on
 * DataType against the IvantiFieldTypes constants to choose how a value is formatted.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class Field
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("DataType")]
        public string DataType { get; set; }

        [JsonProperty("Required")]
        public bool Required { get; set; }

        [JsonProperty("ReadOnly")]
        public bool ReadOnly { get; set; }

        [JsonProperty("IsId")]
        public bool IsId { get; set; }

        [JsonProperty("PublishOnCreate")]
        public bool PublishOnCreate { get; set; }

        [JsonProperty("ValueListName")]
        public string ValueListName { get; set; }

        /// <summary>
        /// Defaults to true only when the JSON omits the key.
        /// </summary>
        [JsonProperty("IsFilter")]
        public bool IsFilter { get; set; } = true;

        /// <summary>
        /// Has no JsonProperty attribute, so it binds by its own property name or is filled in
        /// code.
        /// </summary>
        public IList<string> Values { get; set; }
    }
}
