/*
 * Wraps one boxed value as a runtime value and converts it on request to the type asked for. The
 * implicit operators let strings, integers and booleans be passed where a RuntimeValue is
 * expected. Typed accessors go through Convert, and AsDateTime accepts only a DateTime, a
 * DateTimeOffset or one fixed text format. As dispatches by target type, handling string,
 * nullable, enum and DateTime before falling back to Convert.ChangeType.
 */
using System;
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Array = System.Array;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public class RuntimeValue : IRuntimeValue
    {
        private readonly object _value;
        public RuntimeValue(object value)
        {
            _value = value;
        }

        public static implicit operator RuntimeValue(string value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(int value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(long value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(short value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(bool value)
        {
            return new RuntimeValue(value);
        }

        public bool AsBoolean()
        {
            // This and the other Convert-based accessors map a null value to the type's default,
            // such as false or 0, and throw when the value cannot be converted or is out of range,
            // for example 300 for AsByte.
            return Convert.ToBoolean(_value);
        }

        public byte AsByte()
        {
            return Convert.ToByte(_value);
        }

        public char AsChar()
        {
            return Convert.ToChar(_value);
        }

        public DateTime AsDateTime()
        {
            switch (_value)
            {
                case DateTimeOffset dateTimeOffset:
                    // Keeps the date and time of day as written, so only the offset is dropped.
                    return dateTimeOffset.DateTime;
                case DateTime dateTime:
                    return dateTime;
                case string valueString:
                    // Text must match exactly: four-digit year, T separator, 24-hour time to the
                    // second, with no fraction or offset.
                    return DateTime.ParseExact(valueString, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                default:
                    // Null and every other type end here.
                    throw new FormatException(string.Format("Failed to convert {0} to {1}.", _value, typeof(DateTime).Name));
            }
        }

        public decimal AsDecimal()
        {
            return Convert.ToDecimal(_value);
        }

        public double AsDouble()
        {
            return Convert.ToDouble(_value);
        }

        public short AsInt16()
        {
            return Convert.ToInt16(_value);
        }

        public float AsSingle()
        {
            return Convert.ToSingle(_value);
        }

        public int AsInt32()
        {
            return Convert.ToInt32(_value);
        }

        public long AsInt64()
        {
            return Convert.ToInt64(_value);
        }

        public sbyte AsSByte()
        {
            return Convert.ToSByte(_value);
        }

        public string AsString()
        {
            // Null becomes an empty string, never null.
            return _value?.ToString() ?? string.Empty;
        }

        public ushort AsUInt16()
        {
            return Convert.ToUInt16(_value);
        }

        public uint AsUInt32()
        {
            return Convert.ToUInt32(_value);
        }

        public ulong AsUInt64()
        {
            return Convert.ToUInt64(_value);
        }

        public object As(Type conversionType)
        {
            // Checked first, so a null value gives an empty string for a string target.
            if (conversionType == typeof(string))
                return AsString();

            Type nullableType = Nullable.GetUnderlyingType(conversionType);

            // For Nullable<T>, a null value returns null; otherwise conversion continues as T, so
            // a boxed 5 requested as int? becomes 5.
            if ((Type)null != nullableType)
            {
                if (_value == null)
                    return null;
                conversionType = nullableType;
            }

            // Enum.Parse takes the text form, so member names and numeric text both work; a null
            // value gives empty text, which Enum.Parse rejects.
            if (conversionType.IsEnum)
                return Enum.Parse(conversionType, AsString());

            // DateTime targets, including nullable ones, go through AsDateTime, so strings need
            // its fixed format rather than Convert's culture-based parsing.
            if (conversionType == typeof(DateTime))
                return AsDateTime();

            try
            {
                // A failed conversion throws a FormatException that carries the original error.
                return Convert.ChangeType(_value, conversionType);
            }
            catch (Exception nex)
            {
                throw new FormatException(string.Format("Failed to convert '{0}' to type {1}. {2}", _value, conversionType.Name, nex.Message), nex);
            }
        }

        /// <summary>
        /// The cast unboxes the result of As; for a nullable T, a null result stays null.
        /// </summary>
        public T As<T>() => (T)As(typeof(T));
    }
}
