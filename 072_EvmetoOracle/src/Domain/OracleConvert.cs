/*
 * Turns loosely typed input, including PowerShell PSObject wrappers, into values suitable for a
 * given OracleDbType. Convert unwraps the input and maps nulls. It sends BLOB, interval, timestamp
 * and date types to dedicated helpers and passes every other type to System.Convert.ChangeType
 * with the CLR type from ToClrType. The helpers try typed conversions first and fall back to
 * parsing or string constructors, always with invariant culture.
 */
using System;
using System.Globalization;
using System.Management.Automation;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace Evmeto.Oracle.Domain
{
    public static class OracleConvert
    {
        /// <exception cref="FormatException">Failed to convert value to system type checked.</exception>
        public static object Convert(object value, OracleDbType providerType)
        {
            // Both null and DBNull become DBNull.Value, so the result can be bound directly as a
            // database null.
            if (value == null || Equals(value, DBNull.Value))
                return DBNull.Value;

            var obj = value as PSObject;

            if (obj != null)
                return Convert(obj.BaseObject, providerType);

            switch (providerType)
            {
                // BLOB
                case OracleDbType.Blob:
                    return ToOracleBinary(value);

                // INTERVAL YEAR TO MONTH
                case OracleDbType.IntervalYM:
                    return ToOracleIntervalYearMonth(value);

                // INTERVAL DAY TO SECOND
                case OracleDbType.IntervalDS:
                    return ToOracleIntervalDaySecond(value);

                // TIMESTAMP WITH TIME ZONE
                case OracleDbType.TimeStampTZ:
                    return ToOracleTimeStampWithTimeZone(value);

                // DATE, TIMESTAMP
                case OracleDbType.TimeStamp:
                case OracleDbType.Date:
                    return ToDateTime(value);

                // TIMESTAMP WITH LOCAL TIME ZONE
                case OracleDbType.TimeStampLTZ:
                    return ToOracleTimeStampWithLocalTimeZone(value);
            }

            // Types without a case above, such as strings and numbers, go through ChangeType,
            // which throws when the value cannot become the target type.
            var systemType = providerType.ToClrType();
            return System.Convert.ChangeType(value, systemType);
        }

        /// <exception cref="FormatException">Value is not supported array of bytes.</exception>
        private static OracleBinary ToOracleBinary(object value)
        {
            var bytes = value as byte[];

            // Only a byte array is accepted; strings and other sequences are rejected rather than
            // encoded.
            if (!(value is byte[]))
                throw new FormatException("Value must by an array of bytes.");

            return new OracleBinary(bytes);
        }

        private static OracleTimeStampTZ ToOracleTimeStampWithTimeZone(object value)
        {
            // The TimeSpan pattern hh\:mm prints no sign, so the sign is prefixed by hand: an
            // offset of minus 5 h 30 min gives "-05:30". The clock time passed on is the time at
            // that offset.
            var dateTimeOffset = ToDateTimeOffset(value);
            // The offset is passed as text, e.g. an offset of 2 hours becomes "+02:00".
            return new OracleTimeStampTZ(dateTimeOffset.DateTime,
                (dateTimeOffset.Offset < TimeSpan.Zero ? "-" : "+") + dateTimeOffset.Offset.ToString("hh\\:mm", CultureInfo.InvariantCulture));
        }

        private static OracleTimeStampLTZ ToOracleTimeStampWithLocalTimeZone(object value)
        {
            var dateTime = ToDateTime(value);
            return new OracleTimeStampLTZ(dateTime);
        }

        #region Helper methods

        /// <summary>
        /// Tries three readings in order. First a number as seconds, so 90 becomes 1 minute 30
        /// seconds. Then a TimeSpan or a parsed string such as "01:30:00". Last the
        /// OracleIntervalDS string constructor with value.ToString(). A TimeSpan input skips the
        /// first step because it cannot be changed to double.
        /// </summary>
        private static OracleIntervalDS ToOracleIntervalDaySecond(object value)
        {
            double sec;
            if (TryConvert(value, out sec))
                return new OracleIntervalDS(TimeSpan.FromSeconds(sec));

            TimeSpan tsValue;
            if (TryConvert(value, out tsValue))
                return new OracleIntervalDS(tsValue);

            return new OracleIntervalDS(value.ToString());
        }

        /// <summary>
        /// A value convertible to long goes to the long constructor; ChangeType rounds fractions to
        /// the nearest even number, so 2.5 becomes 2. Anything else, such as the string "2.5", is
        /// passed as text to the string constructor.
        /// </summary>
        private static OracleIntervalYM ToOracleIntervalYearMonth(object value)
        {
            long sec;
            if (TryConvert(value, out sec))
                return new OracleIntervalYM(sec);

            return new OracleIntervalYM(value.ToString());
        }

        /// <exception cref="FormatException">Value is unable to convert to System.DateTime.</exception>
        private static DateTime ToDateTime(object value)
        {
            var type = value as PSObject;

            if (type != null)
                value = type.BaseObject;

            if (value is DateTime)
                return (DateTime)value;

            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).DateTime;

            var s = value as string;

            // Strings are parsed with invariant culture and RoundtripKind, so the Kind stated in
            // round-trip text, such as a trailing Z for UTC, is preserved.
            if (s != null)
                return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

            var convertible = value as IConvertible;

            if (convertible != null)
                return convertible.ToDateTime(CultureInfo.InvariantCulture);

            throw new FormatException(string.Format("Unable to convert '{0}' to System.DateTime", value));
        }

        /// <exception cref="FormatException">Value is unable to convert to System.DateTimeOffset.</exception>
        private static DateTimeOffset ToDateTimeOffset(object value)
        {
            // Checks run in order. A DateTimeOffset is returned as is. A DateTime goes through the
            // constructor that takes the offset from its Kind: UTC gives zero, while local and
            // unspecified use the local zone. Strings are then parsed with invariant culture.
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value);

            if (value is DateTime)
                return new DateTimeOffset(((DateTime)value));

            var s = value as string;

            if (s != null)
                return DateTimeOffset.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

            var po = value as PSObject;

            // A PSObject is rebuilt from its Offset and Ticks properties; both must be present as
            // TimeSpan and long, or reading them throws.
            if (po != null)
            {
                var offset = (TimeSpan)po.Properties["Offset"].Value;
                var dateTime = new DateTime((long)po.Properties["Ticks"].Value);

                return new DateTimeOffset(dateTime, offset);
            }

            throw new FormatException(string.Format("Unable to convert '{0}' to System.DateTimeOffset", value));
        }


        /// <summary>
        /// Turns any failure of ToTimeSpan into false with TimeSpan.Zero, so the interval
        /// conversion can fall through to its next attempt.
        /// </summary>
        private static bool TryConvert(object value, out TimeSpan result)
        {
            try
            {
                result = ToTimeSpan(value);
                return true;
            }
            catch (Exception)
            {
                result = TimeSpan.Zero;
                return false;
            }
        }

        /// <summary>
        /// Used for double and long. Any exception from ChangeType, including cast, format and
        /// overflow errors, yields false and default(T).
        /// </summary>
        private static bool TryConvert<T>(object value, out T result)
        {
            try
            {
                result = (T)System.Convert.ChangeType(value, typeof(T));
                return true;
            }
            catch (Exception)
            {
                result = default(T);
                return false;
            }
        }

        /// <exception cref="FormatException">Value is unable to convert to System.TimeSpan.</exception>
        private static TimeSpan ToTimeSpan(object value)
        {
            if (value is TimeSpan)
                return (TimeSpan)value;
            var s = value as string;
            if (s != null)
                return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            var convertible = value as IConvertible;
            // Other convertible values are read as a tick count, so 10,000,000 becomes one second.
            if (convertible != null)
                return new TimeSpan(System.Convert.ToInt64(convertible));
            throw new FormatException(string.Format("Unable to convert '{0}' to System.TimeSpan", value));
        }
        #endregion
    }
}
