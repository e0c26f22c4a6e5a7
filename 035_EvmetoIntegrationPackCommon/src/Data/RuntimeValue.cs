using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Globalization;
using System.Reflection;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Provides a parser for properties passed from the Orchestrator activity, including dates, numeric data, and strings.
    /// This class addresses an issue in System.Convert which is unable to deal with all number and date formats. The issue
    /// is not present when passing values to the SDK directly; DateTime and other structs work as expected.
    /// </summary>
    public class RuntimeValue : IRuntimeValue
    {
        private readonly String _value;

        public RuntimeValue(String value)
        {
            _value = value;
        }

        /// <summary>
        /// A null object stays null rather than becoming an empty string, so the numeric parsers
        /// throw ArgumentNullException for it.
        /// </summary>
        public RuntimeValue(Object value)
            : this(value == null ? null : value.ToString())
        { }

        public bool AsBoolean()
        {
            return Boolean.Parse(_value);
        }

        public byte AsByte()
        {
            return Byte.Parse(_value);
        }

        public char AsChar()
        {
            return Char.Parse(_value);
        }

        public DateTime AsDateTime()
        {
            // Only this exact pattern, with a literal T and whole seconds, is accepted; fractional
            // seconds or a zone suffix throw FormatException.
            return DateTime.ParseExact(_value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        public decimal AsDecimal()
        {
            // The numeric parsers use the current culture, so the accepted decimal and group
            // separators depend on the host thread.
            return Decimal.Parse(_value);
        }

        public double AsDouble()
        {
            return Double.Parse(_value);
        }

        public short AsInt16()
        {
            return Int16.Parse(_value);
        }

        public float AsSingle()
        {
            return Single.Parse(_value);
        }

        public int AsInt32()
        {
            return Int32.Parse(_value);
        }

        public long AsInt64()
        {
            return Int64.Parse(_value);
        }

        public sbyte AsSByte()
        {
            return SByte.Parse(_value);
        }

        public String AsString()
        {
            return _value;
        }

        public ushort AsUInt16()
        {
            return UInt16.Parse(_value);
        }

        public uint AsUInt32()
        {
            return UInt32.Parse(_value);
        }

        public ulong AsUInt64()
        {
            return UInt64.Parse(_value);
        }

        public object As(Type type)
        {
            // Special case - it's a string.
            if (type == typeof(String))
            {
                return _value;
            }

            // Special case - it's a nullable value type.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                // A non-empty value is parsed as the underlying type, so a nullable int follows
                // the int path.
                return string.IsNullOrEmpty(this._value) 
                    ? null
                    : this.As(Nullable.GetUnderlyingType(type));
            }

            // Special case - it's an enum.

            if (type.IsEnum)
            {
                // Enum.Parse is case-sensitive and accepts member names, comma-separated lists or
                // numeric text.
                return Enum.Parse(type, this._value);
            }

            // Special case - it's a DateTime.
            if (type == typeof(DateTime))
            {
                return this.AsDateTime();
            }

            // Try to use the static method Parse, which handles most value
            // types without a boxing / unboxing conversion.
            if (type.IsPrimitive || type == typeof(decimal))
            {
                var method = type.GetMethod("Parse", new[] { typeof(String) });
                // Failures from Parse arrive wrapped in TargetInvocationException, not as the
                // FormatException the typed methods throw.
                return method.Invoke(null, new[] { _value });
            }

            string msg = string.Format("Unable to parse value '{0}' with type {1}", _value, type);
            throw new ArgumentException(msg);
        }

        public T As<T>()
        {
            return (T)As(typeof(T));
        }
    }
}
