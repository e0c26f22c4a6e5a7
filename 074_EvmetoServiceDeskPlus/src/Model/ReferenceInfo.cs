/*
 * Describes a reference to another resource type, with an output mode and a primary-key flag, and
 * lets Json.NET round-trip it by exposing the type through its name rather than the object itself.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Exceptions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    internal sealed class ReferenceInfo
    {
        public ReferenceInfo(ResourceType resourceType, ReferenceOutputMode displayMode = ReferenceOutputMode.DisplayValue)
        {
            ResourceType = Ensure.That(resourceType).IsNotNull();
            OutputMode = displayMode;
        }

        /// <summary>
        /// Json.NET calls this parameterless constructor and then assigns the properties, so a JSON
        /// object without "resourceType" keeps Undefined and the Both output mode.
        /// </summary>
        [JsonConstructor]
        public ReferenceInfo()
            : this(ResourceTypes.Undefined, ReferenceOutputMode.Both)
        {
        }

        /// <summary>
        /// Copy
        /// </summary>
        public ReferenceInfo(ReferenceInfo other)
        {
            // MustUsePrimaryKey is copied along with the type and output mode.
            Ensure.That(other).IsNotNull();

            ResourceType = other.ResourceType;
            OutputMode = other.OutputMode;
            MustUsePrimaryKey = other.MustUsePrimaryKey;
        }

        [JsonIgnore]
        public ResourceType ResourceType { get; set; }

        [JsonProperty("resourceType")]
        public string ResourceTypeName
        {
            get => ResourceType?.TypeName;
            // A null or empty name maps to Undefined instead of going to Lookup; the getter
            // returns null when ResourceType is null.
            set => ResourceType = value.IsNullOrEmpty() ? ResourceTypes.Undefined : ResourceTypes.Lookup(value);
        }

        [JsonProperty("outputMode")]
        public ReferenceOutputMode OutputMode { get; set; }

        [JsonProperty("mustUsePrimaryKey")]
        public bool MustUsePrimaryKey { get; set; }
    }
}
