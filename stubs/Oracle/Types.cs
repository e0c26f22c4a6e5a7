// Stand-in for the Oracle Data Provider for .NET's provider types (Oracle.ManagedDataAccess.Types): only the members
// the parts call. Each holds its value in the nearest .NET type.
using System;
using System.Globalization;

namespace Oracle.ManagedDataAccess.Types
{
    public interface INullable
    {
        bool IsNull { get; }
    }

    public struct OracleTimeStampTZ : INullable
    {
        public static readonly OracleTimeStampTZ Null = new OracleTimeStampTZ { IsNull = true };
        private readonly TimeSpan _offset;

        /// <summary>A date and time at the zone given as an offset ("+02:00", "02:00:00") or "UTC".</summary>
        public OracleTimeStampTZ(DateTime dateTime, string timeZone)
        {
            Value = dateTime;
            var text = (timeZone ?? string.Empty).Trim();
            _offset = text.Equals("UTC", StringComparison.OrdinalIgnoreCase) || text.Length == 0
                ? TimeSpan.Zero
                : text.StartsWith("-") ? TimeSpan.Parse(text.Substring(1), CultureInfo.InvariantCulture).Negate()
                : TimeSpan.Parse(text.TrimStart('+'), CultureInfo.InvariantCulture);
            IsNull = false;
        }

        public bool IsNull { get; private set; }
        public DateTime Value { get; }
        public TimeSpan GetTimeZoneOffset() => _offset;
        public static explicit operator DateTime(OracleTimeStampTZ value) => value.Value;
    }

    public struct OracleTimeStampLTZ : INullable
    {
        public static readonly OracleTimeStampLTZ Null = new OracleTimeStampLTZ { IsNull = true };

        public OracleTimeStampLTZ(DateTime dateTime)
        {
            Value = dateTime;
            IsNull = false;
        }

        public bool IsNull { get; private set; }
        public DateTime Value { get; }
        public static explicit operator DateTime(OracleTimeStampLTZ value) => value.Value;
    }

    /// <summary>INTERVAL DAY TO SECOND.</summary>
    public struct OracleIntervalDS : INullable
    {
        /// <summary>An interval of this many days, as the provider's double constructor takes.</summary>
        public OracleIntervalDS(double totalDays) => Value = TimeSpan.FromDays(totalDays);

        public OracleIntervalDS(TimeSpan value) => Value = value;

        /// <summary>Text as "D HH:MI:SS[.FF]", optionally signed, or as a TimeSpan's "D.HH:MM:SS".</summary>
        public OracleIntervalDS(string value)
        {
            var text = value.Trim();
            var negative = text.StartsWith("-");
            text = text.TrimStart('+', '-');
            var space = text.IndexOf(' ');
            var span = space > 0
                ? TimeSpan.FromDays(int.Parse(text.Substring(0, space), CultureInfo.InvariantCulture)) + TimeSpan.Parse(text.Substring(space + 1), CultureInfo.InvariantCulture)
                : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            Value = negative ? span.Negate() : span;
        }

        public bool IsNull => false;
        public TimeSpan Value { get; }
    }

    /// <summary>INTERVAL YEAR TO MONTH, kept as a number of months.</summary>
    public struct OracleIntervalYM : INullable
    {
        public OracleIntervalYM(long totalMonths) => Value = totalMonths;

        /// <summary>Text as "Y-M", optionally signed.</summary>
        public OracleIntervalYM(string value)
        {
            var text = value.Trim();
            var negative = text.StartsWith("-");
            var parts = text.TrimStart('+', '-').Split('-');
            if (parts.Length != 2)
                throw new FormatException("Interval year to month must be given as Y-M.");
            var months = long.Parse(parts[0], CultureInfo.InvariantCulture) * 12 + long.Parse(parts[1], CultureInfo.InvariantCulture);
            Value = negative ? -months : months;
        }

        public bool IsNull => false;
        public long Value { get; }
    }

    public struct OracleBinary : INullable
    {
        public OracleBinary(byte[] value) => Value = value;

        public bool IsNull => Value == null;
        public byte[] Value { get; }
    }
}
