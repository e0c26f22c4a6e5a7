/*
 * Maps each property of a JSON "fields" object to its InputFieldMetadata.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    internal sealed class GetEditFieldMetadataResponse
    {
        private Dictionary<string, InputFieldMetadata> _fields;

        [JsonProperty("fields")]
        public Dictionary<string, InputFieldMetadata> Fields
        {
            // Creates an empty dictionary on first read, even after null is assigned.
            get { return _fields ?? (_fields = new Dictionary<string, InputFieldMetadata>()); }
            set { _fields = value; }
        }
    }
}
