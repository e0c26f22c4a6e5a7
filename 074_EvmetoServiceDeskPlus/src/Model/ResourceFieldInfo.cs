/*
 * Describes one field of a resource type: its name, display label, value type, behaviour flags,
 * nested attribute fields, an optional reference description and a list of field values. JSON
 * reading and writing go through ResourceFieldInfoConverter instead of default property mapping.
 * The copy constructor builds an independent copy, so a clone can be edited without touching its
 * source.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.ServiceDeskPlus.Helpers;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    [JsonConverter(typeof(ResourceFieldInfoConverter))]
    internal sealed class ResourceFieldInfo
    {
        private readonly List<string> _fieldValues = new();

        public ResourceFieldInfo(string name, string displayName, ResourceFieldType fieldType)
        {
            Name = EnsureThat.Ensure.String.IsNotNullOrEmpty(name);
            DisplayName = EnsureThat.Ensure.String.IsNotNullOrEmpty(displayName);
            Attributes = new ResourceFieldCollection();
            FieldType = fieldType;
            IsSearchable = true;
        }

        /// <summary>
        /// DisplayName is derived from Name through ToCamelCase when no label is given.
        /// </summary>
        public ResourceFieldInfo(string name, ResourceFieldType fieldType)
        {
            Name = EnsureThat.Ensure.String.IsNotNullOrEmpty(name);
            Attributes = new ResourceFieldCollection();
            DisplayName = Name.ToCamelCase();
            FieldType = fieldType;
            IsSearchable = true;
        }

        public ResourceFieldInfo(ResourceFieldInfo other)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(other);

            Name = EnsureThat.Ensure.String.IsNotNullOrEmpty(other.Name);
            DisplayName = EnsureThat.Ensure.String.IsNotNullOrEmpty(other.DisplayName);
            // Attributes are cloned recursively through this same constructor, so nested attribute
            // lists are not shared with other.
            Attributes = new ResourceFieldCollection(other.Attributes.Select(x => new ResourceFieldInfo(x)));
            FieldType = other.FieldType;
            IsImmediate = other.IsImmediate;
            IsInputOnly = other.IsInputOnly;
            IsMandatory = other.IsMandatory;
            IsReadonly = other.IsReadonly;
            IsSearchable = other.IsSearchable;

            if (other.ReferenceInfo != null)
            {
                ReferenceInfo = new ReferenceInfo(other.ReferenceInfo);
            }

            // FieldValues is copied into a new list, so adding values to the copy leaves other
            // unchanged.
            _fieldValues = new List<string>(other.FieldValues);
        }

        /// <summary>
        /// IsSearchable starts true here, as in the other constructors.
        /// </summary>
        public ResourceFieldInfo()
        {
            IsSearchable = true;
        }

        public ResourceFieldCollection Attributes { get; }

        public string? DisplayName { get; set; }

        public ResourceFieldType FieldType { get; set; }

        public IList<string> FieldValues => _fieldValues;

        public bool IsImmediate { get; set; }

        public bool IsInputOnly { get; set; }

        public bool IsMandatory { get; set; }

        public bool IsReadonly { get; set; }

        public bool IsSearchable { get; set; }

        /// <summary>
        /// Derived from the name prefix, so it is kept out of JSON; with Name "udf_sla" it is true,
        /// with "subject" false.
        /// </summary>
        [JsonIgnore]
        public bool IsUserDefined => Name.StartsWith("udf_", System.StringComparison.Ordinal);

        public string? Name { get; set; }

        public ReferenceInfo? ReferenceInfo { get; set; }

        public override string ToString()
        {
            return Name ?? "";
        }
    }
}
