/*
 * Turns record values for one object type into PowerShell literals, converting each value by the
 * Salesforce type of its field. GetFormat returns a single Formatter, and only when
 * ICustomFormatter is asked for. On each call the formatter looks up the object's schema through
 * the provider and finds the field by exact name. It converts the value by field type and passes
 * the result to PowerShellFormatProvider's formatter. An unknown field or unsupported type raises
 * FormatException. NewRecordFinalizer uses this provider for the Values hash table.
 */
using System;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.Salesforce.Common;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;
using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Discovery
{
    public class InputFormatProvider : IFormatProvider
    {
        /// <summary>
        /// The 'T' is not a format specifier, so it is copied as text between the date and the
        /// time.
        /// </summary>
        public const string DatetimeFormatSalesforce = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// ".000Z" is copied as literal text, so a value at 14:30:05 becomes "14:30:05.000Z".
        /// </summary>
        public const string TimeFormatSalesforce = "HH:mm:ss.000Z";

        private readonly ICustomFormatter _formatter;

        public InputFormatProvider(ISalesforceProvider provider, string objType)
        {
            // Formatter rejects a null provider or an empty object type, so this constructor
            // throws in those cases too.
            _formatter = new Formatter(provider, objType);
        }

        public object GetFormat(Type formatType)
        {
            // Returning null for other format types tells callers this provider has no formatter
            // of that kind.
            if (formatType != typeof(ICustomFormatter))
            {
                return null;
            }

            return _formatter;
        }

        private class Formatter : ICustomFormatter
        {
            private readonly ISalesforceProvider _provider;
            private readonly string _objType;

            public Formatter(ISalesforceProvider provider, string objType)
            {
                if (provider == null)
                {
                    throw new ArgumentNullException(nameof(provider));
                }

                _provider = provider;

                if (objType.IsNullOrEmpty())
                {
                    throw new ArgumentNullException(nameof(objType));
                }

                _objType = objType;
            }

            public string Format(string name, object value, IFormatProvider formatProvider)
            {
                // The schema is fetched on every Format call.
                ObjectInfo obj = _provider.GetObjectInfo(_objType);
                // Matching is exact and case-sensitive; a missing object or field list also ends
                // in the FormatException below.
                FieldInfo field = obj?.Fields?.FirstOrDefault(f => f.Name == name);
                if (field == null)
                {
                    throw new FormatException("Cannot find FieldInfo for '" + name + "'.");
                }

                // Id values are formatted as plain strings.
                if (FieldType.IsStringType(field.Type) || field.Type == "id")
                {
                    return PsFormat(name, Converter.ToString(value), formatProvider);
                }

                if (field.Type == "datetime")
                {
                    var date = Converter.ToDateTime(value);
                    // The value is shifted to UTC before it is written.
                    return PsFormat(name, date.ToUniversalTime().ToString(DatetimeFormatSalesforce), formatProvider);
                }

                if (field.Type == "date")
                {
                    var date = Converter.ToDateTime(value);
                    // The value is not shifted to UTC; it keeps its date part, and the time is
                    // written as 00:00:00.
                    return PsFormat(name, date.Date.ToString(DatetimeFormatSalesforce), formatProvider);
                }

                if (field.Type == "time")
                {
                    var time = Converter.ToDateTime(value);
                    return PsFormat(name, time.ToString(TimeFormatSalesforce), formatProvider);
                }

                if (field.Type == "reference")
                {
                    var reference = Converter.ToString(value);
                    return PsFormat(name, reference, formatProvider);
                }

                // The text goes through the field's GetPicklistValue before formatting; picklist
                // input parameters offer labels as their options.
                if (FieldType.IsPicklistType(field.Type))
                {
                    string pl = Converter.ToString(value);
                    return PsFormat(name, field.GetPicklistValue(pl), formatProvider);
                }
                if (field.Type == "boolean")
                {
                    return PsFormat(name, Converter.ToBool(value), formatProvider);
                }
                if (field.Type == "byte")
                {
                    return PsFormat(name, Converter.ToByte(value), formatProvider);
                }
                if (field.Type == "int")
                {
                    return PsFormat(name, Converter.ToInt(value), formatProvider);
                }
                if (field.Type == "double" || field.Type == "currency" || field.Type == "percent")
                {
                    return PsFormat(name, Converter.ToDouble(value), formatProvider);
                }

                // Any type with no branch above ends here.
                throw new FormatException("Field type '" + field.Type + "' is not supported.");
            }

            private static string PsFormat(string name, object value, IFormatProvider formatProvider)
            {
                // A new PowerShellFormatProvider is made per call; if it yields no
                // ICustomFormatter, the result is null.
                var fp = new PowerShellFormatProvider().GetFormat(typeof(ICustomFormatter)) as ICustomFormatter;
                return fp?.Format(name, value, formatProvider);
            }
        }
    }
}
