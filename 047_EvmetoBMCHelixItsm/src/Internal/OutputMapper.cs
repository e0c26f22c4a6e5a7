using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PsCustomObject = System.Management.Automation.PSObject;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    /// <summary>
    /// Provides the logic to convert values retrieved from a <see cref="HelixForm"/> into
    /// values expected by PowerShell scripts.
    /// </summary>
    public sealed class OutputMapper
    {
        private readonly IHelixFormResource _formResource;
        private readonly JsonSerializerSettings _serializerSettings;
        private readonly FieldValueConverter _valueConverter = new FieldValueConverter();

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputMapper"/> class.
        /// </summary>
        /// <param name="formResource">The form resource information.</param>
        public OutputMapper(IHelixFormResource formResource)
        {
            _formResource = formResource.Ensure().IsNotNull();

            _serializerSettings = new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                DateParseHandling = DateParseHandling.DateTimeOffset
            };
        }

        /// <summary>
        /// Converts a <see cref="HelixEntry"/> into a PowerShell object.
        /// </summary>
        /// <param name="items">The values to convert.</param>
        /// <param name="outputOptions">Whether display labels or field names should be used.</param>
        /// <returns>The converted value.</returns>
        public IList<PsCustomObject> Map(
            IEnumerable<IDictionary<string, object>> items,
            OutputOptions outputOptions = OutputOptions.FieldLabel)
        {
            items.Ensure().IsNotNull();

            return items
                .Select(x => Map(x, outputOptions))
                .ToList();
        }

        /// <summary>
        /// Converts a <see cref="HelixEntry"/> into a PowerShell object.
        /// </summary>
        /// <param name="values">The values to convert.</param>
        /// <param name="outputOptions">Whether display labels or field names should be used.</param>
        /// <returns>The converted value.</returns>
        public PsCustomObject Map(
            IDictionary<string, object> values,
            OutputOptions outputOptions = OutputOptions.FieldLabel)
        {
            values.Ensure().IsNotNull();

            var output = new PsCustomObject();

            foreach ((var fieldName, object value) in values)
            {
                if (TryGetFieldInfo(fieldName, out HelixField field) &&
                    TryMap(field, value, out object result))
                {
                    output.AddNoteProperty(
                        outputOptions == OutputOptions.FieldName ? field.Name : field.Label,
                        result);
                }
            }

            return output;
        }

        private bool TryConvert(object inputObject, Type conversionType, out object result)
        {
            return _valueConverter.TryConvert(inputObject, conversionType, out result);
        }

        private static bool TryConvertDateValue(object value, out object result)
        {
            if (!(value is string dateValue) || string.IsNullOrEmpty(dateValue))
            {
                result = null;
                return false;
            }

            var parsed = DateTime.ParseExact(
                dateValue,
                "yyyy-MM-dd",
                CultureInfo.InvariantCulture);

            result = DateTime.SpecifyKind(parsed, DateTimeKind.Unspecified);
            return true;
        }

        private bool TryConvertObject(object value, Type conversionType, out object result)
        {
            try
            {
                switch (value)
                {
                    case JObject obj:
                        result = obj.ToObject(conversionType, JsonSerializer.CreateDefault(_serializerSettings));
                        return true;

                    case JArray array:
                        result = array.Select(x => x.ToObject(conversionType));
                        return true;

                    case JToken token:
                        result = token.ToObject(conversionType);
                        return true;

                    default:
                        result = null;
                        return false;
                }
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        private bool TryGetFieldInfo(string fieldName, out HelixField result)
        {
            return _formResource.TryGetField(fieldName, out result);
        }

        private bool TryMap(HelixField field, object value, out object result)
        {
            if (value is null)
            {
                result = null;
                return true;
            }

            switch (field)
            {
                case IntegerField _:
                    return TryConvert(value, typeof(int), out result);
                case RealField _:
                    return TryConvert(value, typeof(double), out result);
                case DecimalField _:
                    return TryConvert(value, typeof(decimal), out result);
                case BitmaskField _:
                    return TryConvert(value, typeof(uint), out result);
                case BytesField _:
                    return TryConvertObject(value, typeof(byte[]), out result);

                case CharacterField _:
                case EnumField _:
                    return TryConvert(value, typeof(string), out result);

                case CurrencyField _:
                    return TryConvertObject(value, typeof(Money), out result);
                case DateField _:
                    return TryConvertDateValue(value, out result);
                case DiaryField _:
                    return TryConvertObject(value, typeof(DiaryEntry), out result);
                case TimeField _:
                    return TryConvert(value, typeof(DateTimeOffset), out result);
                case TimeOfDayField _:
                    return TryConvert(value, typeof(TimeSpan), out result);

                case AttachmentField _:
                    return TryConvertObject(value, typeof(AttachmentInfo), out result);

                default:
                    result = null;
                    return false;
            }
        }
    }
}
