/*
 * Holds the id and name of a resource, optionally linked to a parent reference; resource reference
 * maps store these as their values. It can be built from both values, from an id alone, or from a
 * loosely keyed dictionary.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents a reference to a resource
    /// </summary>
    internal sealed class ResourceReference
    {
        /// <summary>
        /// Json.NET uses this constructor when reading, so id and name must both be present and
        /// non-empty in the JSON.
        /// </summary>
        [JsonConstructor]
        public ResourceReference(string id, string name)
        {
            Id = EnsureThat.Ensure.String.IsNotNullOrEmpty(id);
            Name = EnsureThat.Ensure.String.IsNotNullOrEmpty(name);
        }

        public ResourceReference(string id)
        {
            Id = EnsureThat.Ensure.String.IsNotNullOrEmpty(id);
            Name = string.Empty;
        }

        public ResourceReference(IDictionary<string, object> source)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(source);

            // The copy uses case-insensitive keys, so "Id" or "ID" also match; a source holding
            // keys that differ only in case makes this copy throw.
            var dict = new Dictionary<string, object>(source, StringComparer.OrdinalIgnoreCase);
            Id = (string?)dict.GetValueOrDefault("id") ?? throw new ArgumentException("Source does not have and 'id' property.");
            Name = (string?)dict.GetValueOrDefault("name") ?? throw new ArgumentException("Source does not have and 'name' property.");
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Gets the name of the resource
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        [JsonProperty("parent")]
        public ResourceReference? Parent { get; set; }

        /// <summary>
        /// Json.NET calls this by naming convention and leaves out "parent" when it is null.
        /// </summary>
        public bool ShouldSerializeParent()
        {
            return Parent != null;
        }

        public override string ToString()
        {
            // Name "Hardware" with Id "4" gives "Hardware (4)"; an id-only reference prints just
            // its id.
            return Name.IsNullOrEmpty()
                ? Id
                : $"{Name} ({Id})";
        }
    }
}
