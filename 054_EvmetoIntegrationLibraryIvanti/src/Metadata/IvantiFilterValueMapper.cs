/*
 * Turns a caller value into the form used inside a query filter, choosing the format from the
 * field's DataType. ToIvantiValue is the public entry point: it routes through a type switch to
 * protected virtual formatters that subclasses can override. It wraps any failure, including
 * unsupported types and mismatched value kinds, in an IvantiServiceException that names the field.
 * Null becomes the $NULL token and booleans become lower-case text. Dates and times are rendered
 * with invariant-culture patterns, and DateTimeOffset fields are converted to UTC first.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class IvantiFilterValueMapper
    {
        const string DateFormat = "yyyy-MM-dd";
        /// <summary>
        /// The month has no leading zero, the day has two digits, and the hour uses a 12-hour clock
        /// with AM/PM; for example 14:05:09 renders as 2:05:09 PM.
        /// </summary>
        const string DateTimeFormat = "M/dd/yyyy h:mm:ss tt";
        /// <summary>
        /// The Z is a literal, not a computed offset, so the value must already be in UTC;
        /// IvantiDateTimeOffsetValue ensures this with ToUniversalTime.
        /// </summary>
        const string DateTimeOffsetFormat = "yyyy-MM-ddTHH:mm:ssZ";

        private readonly IvantiMetadata _ivantiMetadata;

        public IvantiFilterValueMapper(IvantiMetadata ivantiMetadata)
        {
            _ivantiMetadata = ivantiMetadata;
        }

        /// <summary>
        /// Any exception from the mapping, including the formatters' own IvantiServiceException, is
        /// rewrapped. The new message names the field's DisplayName and keeps the original as
        /// InnerException.
        /// </summary>
        public object ToIvantiValue(Field field, object value)
        {
            try
            {
                return MapToIvantiValue(field, value);
            }
            catch (Exception ex)
            {
                throw new IvantiServiceException($"Error mapping to Ivanti input value for field '{field.DisplayName}': {ex.Message}", ex);
            }
        }

        private object MapToIvantiValue(Field field, object value)
        {
            // A null value becomes the $NULL token instead of null, so the filter still has a
            // literal to compare against.
            if (value == null)
            {
                // https://help.ivanti.com/rest_api/about/about_Query_Operations.htm#TablesOfNullValues
                // https://forums.ivanti.com/s/question/0D59n000079eS9cCAE/isnull-vs-eq-null?language=en_US
                return "$NULL";
            }

            switch (field.DataType)
            {
                case IvantiFieldTypes.String:
                    return IvantiStrValue(field, value);
                case IvantiFieldTypes.Guid:
                    return IvantiGuidValue(value);
                case IvantiFieldTypes.Boolean:
                    return IvantiBoolValue(value);
                case IvantiFieldTypes.Date:
                    return IvantiDateValue(value);
                case IvantiFieldTypes.DateTime:
                    return IvantiDateTimeValue(value);
                case IvantiFieldTypes.DateTimeOffset:
                    return IvantiDateTimeOffsetValue(value);
                // Numeric kinds come back as the original object, with no type check or formatting
                // applied.
                case IvantiFieldTypes.Byte:
                case IvantiFieldTypes.Int16:
                case IvantiFieldTypes.Int32:
                case IvantiFieldTypes.Int64:
                case IvantiFieldTypes.Decimal:
                    return value;
                // Any other DataType, including Double and TimeOfDay, throws.
                default:
                    throw new IvantiServiceException($"Field type: {field.DataType} is not supported.");
            }
        }

        /// <summary>
        /// Any object type is accepted and rendered with its own ToString.
        /// </summary>
        protected virtual string IvantiStrValue(Field field, object value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Only a string passes, and it is returned as given with no format check; a Guid object is
        /// rejected.
        /// </summary>
        protected virtual string IvantiGuidValue(object value)
        {
            if (value is string)
            {
                return (string)value;
            }

            throw new IvantiServiceException($"Invalid value '{value}' for bool field.");
        }

        /// <summary>
        /// bool.ToString gives True or False, so lower-casing yields true or false. Any non-bool,
        /// including the string "true", is rejected.
        /// </summary>
        protected virtual string IvantiBoolValue(object value)
        {
            if (value is bool)
            {
                return ((bool)value).ToString().ToLower();
            }

            throw new IvantiServiceException($"Invalid value '{value}' for bool field.");
        }

        /// <summary>
        /// Drops the time part before formatting, so a DateTime at 23:59 yields only its calendar
        /// day as yyyy-MM-dd. DateTimeOffset values are rejected.
        /// </summary>
        protected virtual string IvantiDateValue(object value)
        {
            if (value is DateTime)
            {
                var dt = (DateTime)value;
                return dt.Date.ToString(DateFormat, CultureInfo.InvariantCulture);
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }

        /// <summary>
        /// Dates and times where we can let Ivanti come up with the UTC value. Note this expects dates in server time.
        /// </summary>
        protected virtual string IvantiDateTimeValue(object value)
        {
            // Formats the clock reading as given, with no UTC conversion, so the DateTime's Kind
            // has no effect on the text.
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }

        /// <summary>
        /// Dates and times where we can let Ivanti come up with the UTC value (or to force it)
        /// </summary>
        protected virtual string IvantiDateTimeOffsetValue(object value)
        {
            // ToUniversalTime treats an Unspecified kind as local time.
            if (value is DateTime)
            {
                return ((DateTime)value).ToUniversalTime().ToString(DateTimeOffsetFormat, CultureInfo.InvariantCulture);
            }

            // A DateTimeOffset converts by its own offset; for example 10:00 at +02:00 renders as
            // 08:00:00Z.
            if (value is DateTimeOffset)
            {
                return ((DateTimeOffset)value).ToUniversalTime().ToString(DateTimeOffsetFormat, CultureInfo.InvariantCulture);
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }
    }
}
