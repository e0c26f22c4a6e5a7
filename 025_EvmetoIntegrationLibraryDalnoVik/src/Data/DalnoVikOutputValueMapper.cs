/*
 * Converts a raw DalnoVik output value into a typed .NET value, driven by an OutputInfo. For a
 * prefixed field, the value is first looked up by the field's Name in a property dictionary. A
 * list-backed field then becomes a list label, and any other field is parsed according to its Type
 * text. Any failure along the way surfaces from FromDalnoVik as a DalnoVikServiceException
 * carrying the raw value and the field's FullName. The number helpers accept both comma and dot as
 * the decimal separator by normalising the text first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    // see http://resources.dalnovik.com/?id=doc-faq-972 for information about
    // data types returned by DalnoVik
    public class DalnoVikOutputValueMapper
    {
        /// <summary>
        /// Wraps every exception from mapping, including parse and cast failures, and keeps the
        /// original as the inner exception.
        /// </summary>
        public static object FromDalnoVik(object value, OutputInfo field)
        {
            try
            {
                return MapFromDalnoVikValue(value, field);
            }
            catch (Exception ex)
            {
                throw new DalnoVikServiceException(
                    string.Format("Error mapping DalnoVik output value {0} for field '{1}': {2}",
                        value, field.FullName, ex.Message),
                    ex);
            }
        }

        private static object MapFromDalnoVikValue(object value, OutputInfo field)
        {
            // The cast throws if the raw value is neither a string nor null; FromDalnoVik catches
            // and wraps that error.
            var evValue = (string)DalnoVikOutputValue(value, field);
            // A null raw value, or a prefixed field missing from its dictionary, maps to null for
            // every type.
            if (evValue == null) return null;

            // The list check comes before the type switch, so a list-backed field yields the label
            // text whatever its Type says.
            if (field.ValueList != null)
            {
                return ListLabelFromValue(evValue, field);
            }

            // Only "string" keeps an empty value as an empty string; every other type maps empty
            // text to null below.
            if (field.Type == "string")
            {
                return evValue;
            }
            if (evValue.IsNullOrEmpty())
            {
                return null;
            }
            switch (field.Type)
            {
                case "bool":
                    // Any text other than "0", such as "1" or "-1", maps to true.
                    return evValue != "0";
                case "int32":
                    return int.Parse(evValue);
                case "int64":
                    return long.Parse(evValue);
                case "double":
                    double resultD;
                    // Unlike int32 and int64, which throw on bad text, double and decimal fall
                    // back to 0 when parsing fails. Whitespace-only text reaches this point and
                    // becomes 0.
                    return TryParseDouble(evValue, out resultD) ? resultD : 0d;
                case "decimal":
                    decimal resultM;
                    return TryParseDecimal(evValue, out resultM) ? resultM : 0M;
                case "Date":
                case "DateTime":
                    return DateTimeOffset.Parse(evValue);
                default:
                    return evValue;
            }
        }

        public static bool TryParseDouble(string input, out double result)
        {
            result = default(double);
            return TryNormalize(input, out var normalized) && double.TryParse(normalized, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }
        public static bool TryParseDecimal(string input, out decimal result)
        {
            result = default(decimal);
            if (!TryNormalize(input, out var normalized))
                return false;

            return decimal.TryParse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Example traces: "1.234,56" has its comma last, so dots are dropped and the comma becomes
        /// a dot, giving "1234.56". "1,234.56" drops the comma, giving "1234.56". "12,5" becomes
        /// "12.5". A lone comma is always read as decimal, so "1,234" becomes "1.234".
        /// </summary>
        private static bool TryNormalize(string input, out string normalized)
        {
            normalized = null;
            if (string.IsNullOrWhiteSpace(input))
                return false;

            var s = input.Trim();

            // remove all whitespace
            s = Regex.Replace(s, @"\s+", "");

            var hasComma = s.Contains(",");
            var hasDot = s.Contains(".");

            if (hasComma && hasDot)
            {
                // whichever appears last is the decimal separator
                if (s.LastIndexOf(',') > s.LastIndexOf('.'))
                {
                    s = s.Replace(".", "");
                    s = s.Replace(",", ".");
                }
                else
                {
                    s = s.Replace(",", "");
                }
            }
            else if (hasComma && !hasDot)
            {
                // comma is decimal separator
                s = s.Replace(",", ".");
            }

            normalized = s;
            return true;
        }

        private static object DalnoVikOutputValue(object value, OutputInfo field)
        {
            // Prefixed fields arrive as a property dictionary rather than a scalar value.
            if (!field.HasPrefix) return value;

            return DalnoVikDictionaryValue(value, field);
        }

        private static object DalnoVikDictionaryValue(object value, OutputInfo field)
        {
            // A value that is not a Dictionary<string, object> maps to null instead of throwing.
            var dalnoVikProperties = value as Dictionary<string, object>;
            if (dalnoVikProperties == null) return null;
            object val;
            if (!dalnoVikProperties.TryGetValue(field.Name, out val)) return null;
            return val;
        }

        private static object ListLabelFromValue(string value, FieldInfo field)
        {
            // With MapListValue off, the raw value is returned. Otherwise the first item whose
            // Value equals the text exactly supplies the Label, and an unmatched value is returned
            // unchanged.
            if (!field.MapListValue) return value;
            var listItem = field.ValueList.FirstOrDefault(item => item.Value.Equals(value));
            return listItem != null ? listItem.Label : value;
        }
    }
}
