using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    /// <summary>
    /// A null value passes through untouched. Every conversion failure surfaces as
    /// IvantiServiceException naming the field.
    /// </summary>
    public class IvantiOutputValueMapper
    {
        /// <summary>
        /// Apply value conversion for any incoming values from Ivanti. This
        /// includes converting invariant culture date strings into DateTime.
        /// </summary>
        /// <param name="value">Input value (from Ivanti)</param>
        /// <param name="field">Field definition for field the value is for</param>
        /// <returns>Processed value.</returns>
        public static object? FromIvanti(object? value, Field field)
        {
            if (value == null)
            {
                return value;
            }

            try
            {
                return MapFromIvantiValue(value, field);
            }
            catch (Exception ex)
            {
                // Also wraps the IvantiServiceException thrown by the converters below, so the
                // inner exception carries the original detail.
                throw new IvantiServiceException($"Error mapping Ivanti output value for field '{field.DisplayName}': {ex.Message}", ex);
            }
        }

        private static object? MapFromIvantiValue(object value, Field field)
        {
            // DataType must match these names exactly, including case. Any other type is returned
            // as received.
            switch (field.DataType)
            {
                case "Date":
                case "DateTime":
                    return IvantiDateTimeValue(value);
                case "DateTimeOffset":
                    return IvantiDateTimeOffsetValue(value);
                default:
                    return value; // Currently, round-trip values for all other types without processing.
            }
        }

        /// <summary>
        /// Only strings are accepted, and a value that is already a DateTime throws. With
        /// DateTimeStyles.None, a string carrying an offset is converted to local time.
        /// </summary>
        protected static object IvantiDateTimeValue(object value)
        {
            if (value is string str &&
                DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
            {
                return result;
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }

        /// <summary>
        /// Only a DateTimeOffset instance is accepted. The result is a local DateTime and the
        /// offset is dropped.
        /// </summary>
        protected static object IvantiDateTimeOffsetValue(object value)
        {
            if (value is DateTimeOffset offset)
            {
                return offset.LocalDateTime;
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }
    }
}
