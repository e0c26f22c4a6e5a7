namespace Evmeto.Zendesk.Domain
{
    using System;
    using Evmeto.IntegrationModule.Common;

    /// <summary>
    /// Wraps the shared ValueConverter, adding handling for arrays, single values given where an
    /// array is expected, and dates. Null input always returns null, whatever the target type.
    /// </summary>
    public class ZendeskValueConverter
    {
        private readonly ValueConverter _valueConverter;

        public ZendeskValueConverter()
        {
            _valueConverter = new ValueConverter();
        }

        public object Convert(object value, Type type)
        {
            // Return null for null objects
            if (value == null)
            {
                return null;
            }

            if (type == null)
            {
                // The type check comes after the null check, so a null value with a null type
                // returns null instead of throwing.
                throw new ArgumentNullException(nameof(type));
            }

            // Handle a collection of strings
            if (type == typeof(string[]))
            {
                return ConvertToStringArray(value);
            }

            if (type == typeof(Int64[]))
            {
                return ConvertToLongArray(value);
            }

            if (type == typeof(Int32[]))
            {
                return ConvertToIntArray(value);
            }

            // Handle DateTime conversion
            if (type == typeof(DateTime))
            {
                return ConvertToDateTime(value);
            }

            // Handle DateTimeOffset conversion
            if (type == typeof(DateTimeOffset))
            {
                return ConvertToDateTimeOffset(value);
            }

            return _valueConverter.Convert(value, type);
        }

        private string[] ConvertToStringArray(object value)
        {
            switch (value)
            {
                case object[] objArray:
                    return Array.ConvertAll(objArray, ConvertToString);

                case long[] int64Array:
                    return Array.ConvertAll(int64Array, ConvertToString);

                case int[] int32Array:
                    return Array.ConvertAll(int32Array, ConvertToString);
            }

            if (!value.GetType().IsArray)
            {
                // A single non-array value becomes a one-element array, so a runbook can pass one
                // tag in place of a list.
                return new[] { ConvertToString(value) };
            }

            // Arrays of other element types fall through to the shared converter.
            return (string[])_valueConverter.Convert(value, typeof(string[]));
        }

        private long[] ConvertToLongArray(object value)
        {
            switch (value)
            {
                case object[] objArray:
                    return Array.ConvertAll(objArray, ConvertToLong);
                case int[] int32Array:
                    return Array.ConvertAll(int32Array, ConvertToLong);
            }

            // A single scalar becomes a one-element array; for example, 42 gives { 42L }.
            return !value.GetType().IsArray ? new long[] { this.ConvertToLong(value) } : (long[])_valueConverter.Convert(value, typeof(long[]));
        }

        private int[] ConvertToIntArray(object value)
        {
            switch (value)
            {
                case object[] objArray:
                    return Array.ConvertAll(objArray, ConvertToInt);
            }

            return !value.GetType().IsArray ? new int[] { ConvertToInt(value) } : (int[])_valueConverter.Convert(value, typeof(int[]));
        }

        private string ConvertToString(object obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }

        private string ConvertToString(long obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }

        private string ConvertToString(int obj)
        {
            return (string)_valueConverter.Convert(obj, typeof(string));
        }

        private int ConvertToInt(object obj)
        {
            return (int)_valueConverter.Convert(obj, typeof(int));
        }

        private long ConvertToLong(object obj)
        {
            return (long)_valueConverter.Convert(obj, typeof(long));
        }

        private long ConvertToLong(int obj)
        {
            return (long)_valueConverter.Convert(obj, typeof(long));
        }

        /// <summary>
        /// This method converts a value which is a time, or datetime or datetime offset value
        /// to a DateTime, such that it can be consumed by a Zendesk activity
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <returns>
        /// A DateTime value
        /// </returns>
        private DateTime ConvertToDateTime(object value)
        {
            // A time on its own arrives as a TimeSpan; it is taken as a time of today.
            if (value is TimeSpan timeSpan)
            {
                // Uses the machine's local current date, so the same TimeSpan gives a different
                // result on different days.
                return DateTime.Now.Date + timeSpan;
            }

            // A DateTimeOffset instance represents the date-time with an offset to UTC
            if (value is DateTimeOffset dateTimeOffset)
            {
                // A zero offset keeps the UTC wall-clock time. Any other offset is converted to
                // the machine's local time, so the original offset is lost.
                return dateTimeOffset.Offset == TimeSpan.Zero ? dateTimeOffset.UtcDateTime : dateTimeOffset.LocalDateTime;
            }

            return (DateTime)_valueConverter.Convert(value, typeof(DateTime));
        }

        /// <summary>
        /// This method converts a value which is a time, or datetime, datetimeoffset value
        /// to a DateTimeOffset value, such that it can be consumed by a Zendesk activity
        /// </summary>
        /// <param name="value">
        /// The value to convert
        /// </param>
        /// <returns>
        /// A DateTimeOffset value
        /// </returns>
        private DateTimeOffset ConvertToDateTimeOffset(object value)
        {
            // A time on its own arrives as a TimeSpan; it is taken as a time of today.
            if (value is TimeSpan timeSpan)
            {
                // The local date has an Unspecified kind, so the cast applies the machine's local
                // offset.
                return (DateTimeOffset)(DateTimeOffset.Now.Date + timeSpan);
            }

            if (value is DateTime dateTime)
            {
                if (dateTime.Kind == DateTimeKind.Unspecified)
                {
                    // An unspecified DateTime is treated as local time, so the DateTimeOffset
                    // takes the machine's offset instead of throwing or assuming UTC.
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
                }

                return new DateTimeOffset(dateTime);
            }

            return (DateTimeOffset)_valueConverter.Convert(value, typeof(DateTimeOffset));
        }
    }
}
