/*
 * Describes a form field as read from JSON, with its limits and display properties, plus helpers
 * that read these models. The label lookup prefers the first display-property entry and falls back
 * to the field name. The range helpers turn the untyped min and max limits into decimal, double or
 * int bounds, using the type's full range when a limit is missing or cannot be converted. The
 * support check rejects field 15 and every data type outside a fixed allow list.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;
    using Newtonsoft.Json;

    public static class FieldMetadataExtensions
    {
        /// <summary>
        /// With several display-property entries, the label comes from whichever the dictionary
        /// enumerates first, not from any particular key.
        /// </summary>
        public static string GetLabelFromDisplayProperties(this FieldMetadata source)
        {
            EnsureThat.Ensure.Any.IsNotNull(source, nameof(source));

            if (!source.DisplayProperties.Any())
            {
                return source.Name;
            }

            // If the first entry's Label is null, null is returned here rather than the field
            // name.
            return source.DisplayProperties
                .First()
                .Value
                .Label;
        }

        /// <summary>
        /// Each bound helper follows one pattern: a missing Limit or bound gives the type's
        /// extreme, and a failed conversion is caught and gives that same extreme; a MinValue of
        /// "abc" makes Convert throw FormatException, so decimal.MinValue comes back.
        /// </summary>
        public static decimal GetMinDecimalValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MinValue == null ? decimal.MinValue : Convert.ToDecimal(source.Limit.MinValue);
            }
            catch (Exception)
            {
                return decimal.MinValue;
            }
        }

        public static decimal GetMaxDecimalValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MaxValue == null ? decimal.MaxValue : Convert.ToDecimal(source.Limit.MaxValue);
            }
            catch (Exception)
            {
                return decimal.MaxValue;
            }
        }

        public static double GetMinRealValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MinValue == null ? double.MinValue : Convert.ToDouble(source.Limit.MinValue);
            }
            catch (Exception)
            {
                return double.MinValue;
            }
        }

        public static double GetMaxRealValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MaxValue == null ? double.MaxValue : Convert.ToDouble(source.Limit.MaxValue);
            }
            catch (Exception)
            {
                return double.MaxValue;
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds a fractional double to the nearest even integer, so a bound of
        /// 2.5 gives 2 and 3.5 gives 4; a bound beyond int range throws OverflowException and falls
        /// back to int.MinValue.
        /// </summary>
        public static int GetMinIntValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MinValue == null ? int.MinValue : Convert.ToInt32(source.Limit.MinValue);
            }
            catch (Exception)
            {
                return int.MinValue;
            }
        }

        public static int GetMaxIntValue(this FieldMetadata source)
        {
            try
            {
                return source.Limit?.MaxValue == null ? int.MaxValue : Convert.ToInt32(source.Limit.MaxValue);
            }
            catch (Exception)
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// A null source fails the guard; otherwise a field is supported only if it is not field 15
        /// and its data type is on the allow list below.
        /// </summary>
        public static bool IsSupported(this FieldMetadata source)
        {
            EnsureThat.Ensure.Any.IsNotNull(source, nameof(source));

            if (source.Id == 15)
            {
                // audit field - unsupported
                return false;
            }

            if (!source.DataType.IsSupported())
            {
                return false;
            }

            return true;
        }
    }

    public static class FieldDataTypeExtensions
    {
        /// <summary>
        /// Any member not listed here, or an undefined cast value, is reported as unsupported.
        /// </summary>
        public static bool IsSupported(this FieldDataType source)
        {
            switch (source)
            {
                case FieldDataType.Integer:
                case FieldDataType.Real:
                case FieldDataType.Char:
                case FieldDataType.Diary:
                case FieldDataType.Enum:
                case FieldDataType.Time:
                case FieldDataType.Bitmask:
                case FieldDataType.Bytes:
                case FieldDataType.Decimal:
                case FieldDataType.Currency:
                case FieldDataType.Date:
                case FieldDataType.TimeOfDay:
                case FieldDataType.Attachment:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// MinValue and MaxValue stay untyped objects, so the helpers above convert them when asked;
    /// SelectionValues is created empty on first read.
    /// </summary>
    public sealed class FieldLimit
    {
        private List<SelectionValue> _selectionValues;

        [JsonProperty("max_length")]
        public int MaxLength { get; set; }

        [JsonProperty("char_menu")]
        public string CharMenu { get; set; }

        [JsonProperty("selection_values")]
        public List<SelectionValue> SelectionValues
        {
            get => _selectionValues ?? (_selectionValues = new List<SelectionValue>());
            set => _selectionValues = value;
        }

        [JsonProperty("min_value")]
        public object MinValue { get; set; }

        [JsonProperty("max_value")]
        public object MaxValue { get; set; }
    }

    /// <summary>
    /// Id and Name are get-only, so only the JsonConstructor can fill them; Newtonsoft matches its
    /// parameters to JSON properties by name.
    /// </summary>
    public sealed class FieldMetadata
    {
        private Dictionary<string, DisplayProperties> _displayProperties;

        [JsonConstructor]
        public FieldMetadata(int id,
            string name,
            FieldDataType remedyDataType)
        {
            Id = id;
            Name = name;
            DataType = remedyDataType;
        }

        /// <summary>
        /// Stays Optional when the JSON has no field_option.
        /// </summary>
        [JsonProperty("field_option")]
        public FieldOption Option { get; set; } = FieldOption.Optional;

        [JsonProperty("datatype")]
        public FieldDataType DataType { get; set; }

        [JsonProperty("default_value")]
        public object DefaultValue { get; set; }

        [JsonProperty("id")]
        public int Id { get; }

        /// <summary>
        /// With no name given, the JSON key is the property name itself.
        /// </summary>
        [JsonProperty]
        public CreateMode CreateMode { get; set; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("help_text")]
        public string HelpText { get; set; }

        [JsonProperty("limit")]
        public FieldLimit Limit { get; set; }

        [JsonProperty("display_properties")]
        public Dictionary<string, DisplayProperties> DisplayProperties
        {
            get => _displayProperties ?? (_displayProperties = new Dictionary<string, DisplayProperties>());
            set => _displayProperties = value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
