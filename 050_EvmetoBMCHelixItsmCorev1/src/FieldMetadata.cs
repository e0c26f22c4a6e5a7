/*
 * Carries the server's description of one field: id, name, data type, option, default value,
 * schema id, create mode and help text. Id and Name are set only through the JSON constructor and
 * are read-only afterwards. The extension methods in FieldMetadataExtensions read the option, id
 * and type to classify the field.
 */
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class FieldMetadata
    {
        /// <summary>
        /// Starts as Optional when the JSON has no fOption, so absent data makes a field neither
        /// required nor system or calculated.
        /// </summary>
        [JsonProperty("fOption")]
        public FieldOption Option { get; set; } = FieldOption.Optional;

        [JsonConstructor]
        public FieldMetadata(int id, string name, FieldDataType remedyDataType)
        {
            Id = id;
            Name = name;
            DataType = remedyDataType;
        }

        [JsonProperty("datatype")]
        public FieldDataType DataType { get; set; }

        /// <summary>
        /// Raw default as deserialized, so its runtime type can vary; CleanDefaultValue strips
        /// placeholder and currency defaults from it.
        /// </summary>
        [JsonProperty("defaultValue")]
        public object DefaultValue { get; set; }

        [JsonProperty("schemaId")]
        public int SchemaId { get; set; }

        [JsonProperty("fieldId")]
        public int Id { get; }

        [JsonProperty("fieldName")]
        public string Name { get; }

        /// <summary>
        /// Only the Protected value marks the built field as protected at create time.
        /// </summary>
        [JsonProperty("create_mode")]
        public CreateMode CreateMode { get; set; }

        [JsonProperty("helpText")]
        public string HelpText { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
