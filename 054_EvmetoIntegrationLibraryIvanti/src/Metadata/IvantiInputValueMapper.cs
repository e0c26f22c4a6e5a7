/*
 * Converts a caller value into the typed value for a field, choosing the conversion from the
 * field's DataType. It uses the same switch-and-override layout as IvantiFilterValueMapper and the
 * same failure wrapping, but its output differs. Null stays null, booleans stay bool, and a
 * DateTime is written in a 24-hour ISO-style form with no zone. DateTimeOffset fields accept only
 * a DateTime and append the machine's local offset.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class IvantiInputValueMapper
    {
        const string DateFormat = "yyyy-MM-dd";
        /// <summary>
        /// Has no offset or Z suffix, so the text carries no zone; 14:05:09 keeps its 24-hour form
        /// as T14:05:09.
        /// </summary>
        const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// For a DateTime, zzz writes the local machine's offset as +hh:mm, whatever the value's
        /// Kind.
        /// </summary>
        const string DateTimeOffsetFormat = "yyyy-MM-ddTHH:mm:sszzz";

        private readonly IvantiMetadata _ivantiMetadata;

        public IvantiInputValueMapper(IvantiMetadata ivantiMetadata)
        {
            _ivantiMetadata = ivantiMetadata;
        }

        /// <summary>
        /// Rewraps every failure so the message carries the field's DisplayName, with the cause
        /// kept as InnerException.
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
            // Null passes through as null rather than a token, so the result for a missing value
            // is null.
            if (value == null)
            {
                return null;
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
                // Numbers are returned untouched as objects, with no range check, so for example
                // an Int32 field passes a long through unchanged.
                case IvantiFieldTypes.Byte:
                case IvantiFieldTypes.Int16:
                case IvantiFieldTypes.Int32:
                case IvantiFieldTypes.Int64:
                case IvantiFieldTypes.Decimal:
                    return value;
                default:
                    throw new IvantiServiceException($"Field type: {field.DataType} is not supported.");
            }
        }

        protected virtual string IvantiStrValue(Field field, object value)
        {
            return value.ToString();
        }

        protected virtual string IvantiGuidValue(object value)
        {
            if (value is string)
            {
                return (string)value;
            }

            throw new IvantiServiceException($"Invalid value '{value}' for bool field.");
        }

        /// <summary>
        /// Returns the bool itself, not lower-case text as the filter mapper does.
        /// </summary>
        protected virtual bool IvantiBoolValue(object value)
        {
            if (value is bool)
            {
                return (bool)value;
            }

            throw new IvantiServiceException($"Invalid value '{value}' for bool field.");
        }

        /// <summary>
        /// Keeps only the calendar day of the DateTime; DateTimeOffset values are rejected.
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
        /// Dates and times where we can let Ivanti come up with the UTC value
        /// </summary>
        protected virtual string IvantiDateTimeValue(object value)
        {
            // Uses invariant culture and ignores Kind, so UTC and local DateTimes with the same
            // clock reading give identical text.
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
            // Only a DateTime is accepted, and no UTC conversion happens before the local offset
            // is appended.
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(DateTimeOffsetFormat, CultureInfo.InvariantCulture);
            }

            throw new IvantiServiceException($"Invalid value '{value}' for DateTime field.");
        }
    }
}
