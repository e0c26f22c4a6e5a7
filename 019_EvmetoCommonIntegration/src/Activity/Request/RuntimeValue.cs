/*
 * Holds a single value as text and converts it back on demand to a requested type. The constructor
 * reduces any input to a string: DateTime goes through the Orchestrator string extension and null
 * becomes an empty string. The As methods parse that string according to the target type. Implicit
 * conversions from string, DateTime and the built-in numeric types let plain values be passed
 * wherever a RuntimeValue is expected. Equality and hashing rest only on the stored text.
 */
using System;
using Evmeto.Common.Extensions;
using Evmeto.Common.Helpers;
using Evmeto.Common.Integration.Extensions;
using Evmeto.Common.Integration.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class RuntimeValue : IRuntimeValue, IEquatable<RuntimeValue>
    {
        /// <summary>
        /// A shared instance holding an empty string; As on it returns type.GetDefault() for any
        /// type other than string.
        /// </summary>
        public static readonly RuntimeValue Empty = new RuntimeValue(string.Empty);

        /// <summary>
        /// The only state; it is set once in the constructor and never changed.
        /// </summary>
        private readonly string _value;

        public RuntimeValue(object value)
        {
            if (value is IRuntimeValue)
            {
                // Another runtime value is copied by its text, so wrapping one value in another
                // never nests.
                _value = (value as IRuntimeValue).AsString();
            }
            else if (value is DateTime)
            {
                _value = ((DateTime)value).ToOrchestratorString();
            }
            else
            {
                // Numbers are turned into text by ToString, which uses the current culture, and As
                // later parses them with Convert.ChangeType, which is also culture-based, so a
                // round trip depends on the same culture.
                _value = (value == null ? string.Empty : value.ToString());
            }
        }

        /// <summary>
        /// Produces an empty value with the same text as Empty.
        /// </summary>
        public RuntimeValue()
            : this(null)
        { }

        public bool AsBoolean()
        {
            return As<bool>();
        }

        public byte AsByte()
        {
            return As<byte>();
        }

        public char AsChar()
        {
            return As<char>();
        }

        public DateTime AsDateTime()
        {
            return As<DateTime>();
        }

        public decimal AsDecimal()
        {
            return As<decimal>();
        }

        public double AsDouble()
        {
            return As<double>();
        }

        public short AsInt16()
        {
            return As<short>();
        }

        public float AsSingle()
        {
            return As<float>();
        }

        public int AsInt32()
        {
            return As<int>();
        }

        public long AsInt64()
        {
            return As<long>();
        }

        public sbyte AsSByte()
        {
            return As<sbyte>();
        }

        /// <summary>
        /// The only accessor that skips conversion and returns the stored text as it is.
        /// </summary>
        public string AsString()
        {
            return _value;
        }

        public ushort AsUInt16()
        {
            return As<ushort>();
        }

        public uint AsUInt32()
        {
            return As<uint>();
        }

        public ulong AsUInt64()
        {
            return As<ulong>();
        }

        public T As<T>()
        {
            // The cast unboxes the result of As(Type); for example, As<int>() on "42" returns 42.
            return (T)As(typeof(T));
        }

        public object As(Type type)
        {
            // String is checked first so that blank text is returned unchanged instead of being
            // replaced by a default.
            if (type == typeof(string))
            {
                return _value;
            }

            if (_value.IsNullOrWhiteSpace())
            {
                return type.GetDefault();
            }

            if (type.IsNullable())
            {
                // A Nullable target is converted as its underlying type; for example, int? on "7"
                // recurses into As(typeof(int)) and gives 7.
                return _value.IsNullOrEmpty() ? null : As(Nullable.GetUnderlyingType(type));
            }

            // DateTime and enums are tested before IConvertible because both implement it, and
            // reaching ChangeType would bypass the Orchestrator date parsing and the
            // description-based enum lookup.
            if (type == typeof(DateTime))
            {
                return DateTimeHelper.ParseOrchestratorDateTimeString(_value);
            }

            if (type.IsEnum)
            {
                return EnumHelper.ParseDescription(type, _value, true);
            }

            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                // Text that does not parse, such as "abc" for int, makes Convert.ChangeType throw.
                return Convert.ChangeType(_value, type);
            }

            // Reached by any type that is not string, Nullable, DateTime, an enum or IConvertible.
            throw new ArgumentException("Unable to parse value '{0}' with type {1}".FormatWith(_value, type));
        }

        public override string ToString()
        {
            return _value;
        }

        public bool Equals(RuntimeValue other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The comparison is ordinal on the stored text, so "5" and "5.0" are different values.
            return string.Equals(_value, other._value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((RuntimeValue) obj);
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : _value.GetHashCode();
        }

        public static bool operator ==(RuntimeValue left, RuntimeValue right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RuntimeValue left, RuntimeValue right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// These implicit operators let literals stand in for values; for example, RuntimeValue v =
        /// 5 stores "5", and the DateTime operator goes through the constructor's DateTime branch.
        /// </summary>
        public static implicit operator RuntimeValue(string value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(short value)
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

        public static implicit operator RuntimeValue(float value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(double value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(decimal value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(ushort value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(uint value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(ulong value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(sbyte value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(byte value)
        {
            return new RuntimeValue(value);
        }

        public static implicit operator RuntimeValue(DateTime value)
        {
            return new RuntimeValue(value);
        }
    }
}
