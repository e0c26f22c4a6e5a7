/*
 * Describes one business object type as read from JSON: its names, fields, relationships, base
 * type and which operations are allowed. The JsonProperty names map payload keys onto the
 * properties. The lookup helpers search the field list and throw when nothing matches, so callers
 * always get a result or an exception.
 */
using System;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class BusinessObject
    {
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("NamePlural")]
        public string NamePlural { get; set; }

        [JsonProperty("Fields")]
        public List<Field> Fields { get; set; }

        /// <summary>
        /// The JSON key Relationships fills the Relations property.
        /// </summary>
        [JsonProperty("Relationships")]
        public List<Relation> Relations { get; set; }
        
        [JsonProperty("BaseBusinessObject")]
        public string BaseBusinessObject { get; set; }

        [JsonProperty("IsAbstract")]
        public bool IsAbstract { get; set; }

        /// <summary>
        /// These true defaults apply only when the JSON omits the key; an explicit false still
        /// overrides them.
        /// </summary>
        [JsonProperty("CanCreate")]
        public bool CanCreate { get; set; } = true;

        [JsonProperty("CanUpdate")]
        public bool CanUpdate { get; set; } = true;

        [JsonProperty("CanGet")]
        public bool CanGet { get; set; } = true;

        [JsonProperty("CanDelete")]
        public bool CanDelete { get; set; } = true;

        [JsonProperty("CanMonitor")]
        public bool CanMonitor { get; set; }

        [JsonProperty("CreateTolerance")]
        public int CreateTolerance { get; set; }

        /// <summary>
        /// Matches a field named exactly RecId, case-sensitive, and throws when there is none.
        /// Fields must be set before this is read.
        /// </summary>
        public Field RecIdField
        {
            get
            {
                var recIdField = Fields.FirstOrDefault(f => f.Name.Equals("RecId", StringComparison.Ordinal));
                
                if (recIdField == null)
                {
                    throw new IvantiServiceException($"Could not locate RecId field for business object {DisplayName}.");
                }

                return recIdField;
            }
        }

        /// <summary>
        /// Accepts either the internal Name or the DisplayName and returns the first match in list
        /// order. If one field's DisplayName equals another field's Name, the field that comes
        /// earlier in the list wins.
        /// </summary>
        public Field GetField(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            var field = Fields.FirstOrDefault(f => f.Name == name || f.DisplayName == name);

            if (field == null)
            {
                throw new ArgumentException($"Could not locate business object field: {name}.");
            }

            return field;
        }

        /// <summary>
        /// True when the base type is CI, ignoring case. BaseBusinessObject must be set before this
        /// is read.
        /// </summary>
        public bool IsCi
        {
            get { return BaseBusinessObject.Equals("CI", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// For a CI named with the CI__ prefix, returns the rest of the name; for example
        /// CI__Server gives Server. A CI without the prefix yields null, and a non-CI throws.
        /// </summary>
        public string CiType
        {
            get
            {
                if (!IsCi)
                {
                    throw new IvantiServiceException($"Business object {Name} is not a CI.");
                }

                if (!Name.StartsWith("CI__", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                
                return Name.Substring(4);
            }
        }
    }
}
