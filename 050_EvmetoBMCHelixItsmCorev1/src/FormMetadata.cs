using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    /// <summary>
    /// Represents a BMC Remedy Form
    /// </summary>
    /// <seealso cref="FieldMetadata"/>
    /// <seealso cref="ViewMetadata"/>
    public sealed class FormMetadata
    {
        /// <summary>
        /// Id and Name are set here. DefaultViewName and SchemaType keep their defaults until
        /// deserialization fills them.
        /// </summary>
        public FormMetadata(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Name of the default view for the form
        /// </summary>
        [JsonProperty("defaultVui")]
        public string DefaultViewName { get; set; } = null!;

        /// <summary>
        /// Numeric ID of the form
        /// </summary>
        [JsonProperty("Schema ID")]
        public int Id { get; set; }

        /// <summary>
        /// Unique name for the form
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The type of form (view of table, join, etc)
        /// </summary>
        [JsonProperty("schemaType")]
        public SchemaType SchemaType { get; set; }

        /// <summary>
        /// The form name stands in for the whole object wherever it is shown as text.
        /// </summary>
        public override string ToString() => Name;
    }
}
