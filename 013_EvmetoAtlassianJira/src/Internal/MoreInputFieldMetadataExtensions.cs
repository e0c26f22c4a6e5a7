/*
 * Turns loosely typed input values into the shapes sent for Jira fields: arrays of entries,
 * anonymous objects carrying an allowed value's id, option-with-child objects, time-tracking
 * objects, and formatted date or duration strings. Inputs can be strings, arrays, PowerShell
 * objects or dictionaries. Every single-value conversion goes through one shared ValueConverter.
 * The option-with-child and time-tracking resolvers throw FormatException when the input yields
 * nothing usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Atlassian.Jira.Internal
{
    internal static class MoreInputFieldMetadataExtensions
    {
        private static readonly ValueConverter ValueConverter = new ValueConverter();

        /// <summary>
        /// A string is split on commas and spaces with empty entries dropped, so "a, b" gives ["a",
        /// "b"]; long arrays are boxed element by element, and any other type yields an empty
        /// array.
        /// </summary>
        private static object[] ResolveArray(this InputFieldMetadata fieldInfo, object value)
        {
            switch (value)
            {
                case string[] _:
                    return (string[])value;
                case string str:
                    return str.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                case long[] _:
                    return ((long[])value).Cast<object>().ToArray();
                case object[] _:
                    return ((object[])value);
            }

            return new object[0];
        }

        private static object ResolveOption(this InputFieldMetadata fieldInfo, string value)
        {
            // The first allowed value whose Value matches supplies the id; when none matches, the
            // factory's exception is thrown instead.
            var id = (fieldInfo.AllowedValues.FirstOrDefault(x => x.Value.Equals(value))
                      ?? throw ExceptionFactory.InvalidAllowedValueException(fieldInfo, value)).Id;
            return new { id };
        }

        private static object ResolveName(this InputFieldMetadata fieldInfo, string value)
        {
            // Same lookup as ResolveOption, but matched against each allowed value's Name.
            var id = (fieldInfo.AllowedValues.FirstOrDefault(x => x.Name.Equals(value))
                      ?? throw ExceptionFactory.InvalidAllowedValueException(fieldInfo, value)).Id;
            return new { id };
        }

        private static string ResolveDateTime(object value)
        {
            var convertedValue = ConvertTo<DateTimeOffset>(value).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            // Removing the last colon compacts the offset, so "+02:00" becomes "+0200".
            return convertedValue.Remove(convertedValue.LastIndexOf(':'), 1);
        }

        private static string[] ConvertToStringArray(object value)
        {
            switch (value)
            {
                case string str:
                    return str.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A string array also lands here through covariance, while a long array does not
                // match and so gives an empty result.
                case IEnumerable<object> objects:
                    return objects.Select(ConvertTo<string>).ToArray();
            }

            return new string[0];
        }

        private static string ConvertToTimeEstimate(object value)
        {
            // Keeping null as null lets ResolveTimeTracking tell a missing estimate from a present
            // one.
            if (value == null)
            {
                return null;
            }

            return TryConvertTo(value, out TimeSpan timeSpan)
                ? timeSpan.ToJiraTimeValueString()
                : ConvertTo<string>(value);
        }

        private static object ResolveOptionWithChild(object source)
        {
            ParseOptionWithChild(source, out var parentValue, out var childValue);

            // Only a parent yields { value }; a child, even without a parent, yields the nested
            // form; having neither is an error.
            if (childValue == null)
            {
                if (parentValue == null)
                {
                    throw new FormatException($"The value {source} is not a valid option-with-child value.");
                }

                return new { value = parentValue };
            }

            return new { value = parentValue, child = new { value = childValue } };
        }

        private static void ParseOptionWithChild(object input, out string value, out string child)
        {
            switch (input)
            {
                case PSObject pso:
                    value = ConvertTo<string>(pso.Properties["value"]?.Value);
                    child = ConvertTo<string>(pso.Properties["child"]?.Value);
                    break;
                default:
                    // Non-PSObject input is split like a list, so "High Low" gives parent "High"
                    // and child "Low", and any entries past the second are ignored.
                    var values = ConvertToStringArray(input);
                    value = values.FirstOrDefault();
                    child = values.Skip(1).FirstOrDefault();
                    break;
            }
        }

        /// <summary>
        /// Renders the converted duration as total seconds in invariant culture, so 90 minutes
        /// gives "5400".
        /// </summary>
        private static string ResolveTimeSpan(object value) =>
            ConvertTo<TimeSpan>(value).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);

        private static object ResolveTimeTracking(object value)
        {
            string originalEstimate;
            string remainingEstimate;

            switch (value)
            {
                case PSObject pso:
                    originalEstimate = ConvertToTimeEstimate(pso.Properties["originalEstimate"]?.Value);
                    remainingEstimate = ConvertToTimeEstimate(pso.Properties["remainingEstimate"]?.Value);
                    break;
                case IDictionary dictionary:
                    // Copying into a case-insensitive table lets keys like "OriginalEstimate"
                    // match as well.
                    var table = new Hashtable(dictionary, StringComparer.OrdinalIgnoreCase);
                    originalEstimate = ConvertToTimeEstimate(table["originalEstimate"]);
                    remainingEstimate = ConvertToTimeEstimate(table["remainingEstimate"]);
                    break;
                default:
                    throw new FormatException("Value does not include originalEstimate or remainingEstimate properties");
            }

            // With both estimates missing the value is rejected; with only remainingEstimate
            // present, originalEstimate is left out of the result, while a missing
            // remainingEstimate still appears as null.
            if (originalEstimate == null)
            {
                if (remainingEstimate == null)
                {
                    throw new FormatException("Value does not include originalEstimate or remainingEstimate properties");
                }

                return new { remainingEstimate };
            }

            return new { originalEstimate, remainingEstimate };
        }

        private static T ConvertTo<T>(object value) => ValueConverter.Convert<T>(value);
        private static bool TryConvertTo<T>(object value, out T convertedValue) => ValueConverter.TryConvert(value, out convertedValue);
    }
}
