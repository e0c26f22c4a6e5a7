/*
 * Wraps one runtime value as text and converts it to typed values on request. Every constructor
 * reduces its input to a string, so each As method parses the stored text anew, and parse errors
 * appear only when a conversion is asked for. As(Type) picks a conversion from the target type and
 * passes the work to the typed helpers or to that type's own Parse method.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class RuntimeValue : IRuntimeValue
    {
        private readonly string _value;

        /// <summary>
        /// A null object stays null rather than becoming text, so AsString and nullable targets in
        /// As see null.
        /// </summary>
        public RuntimeValue(object value)
            : this(value == null ? null : value.ToString())
        { }

        public RuntimeValue(string value)
        {
            _value = value;
        }

        public RuntimeValue(DateTime value)
        {
            // UTC values are shifted to local time before formatting, while Local and Unspecified
            // kinds are formatted unchanged.
            if (value.Kind == DateTimeKind.Utc)
            {
                _value = value.ToLocalTime().ToMicrosoftString();
            }
            else
            {
                _value = value.ToMicrosoftString();
            }
        }

        public bool AsBoolean()
        {
            return bool.Parse(_value);
        }

        public byte AsByte()
        {
            return byte.Parse(_value);
        }

        public char AsChar()
        {
            return char.Parse(_value);
        }

        public DateTime AsDateTime()
        {
            return _value.ParseMicrosoftDateTime();
        }

        /// <summary>
        /// The numeric Parse calls use the current culture's number format and throw on null, empty
        /// or out-of-range text.
        /// </summary>
        public decimal AsDecimal()
        {
            return decimal.Parse(_value);
        }

        public double AsDouble()
        {
            return double.Parse(_value);
        }

        public short AsInt16()
        {
            return short.Parse(_value);
        }

        public float AsSingle()
        {
            return float.Parse(_value);
        }

        public int AsInt32()
        {
            return int.Parse(_value);
        }

        public long AsInt64()
        {
            return long.Parse(_value);
        }

        public sbyte AsSByte()
        {
            return sbyte.Parse(_value);
        }

        public string AsString()
        {
            return _value;
        }

        public ushort AsUInt16()
        {
            return ushort.Parse(_value);
        }

        public uint AsUInt32()
        {
            return uint.Parse(_value);
        }

        public ulong AsUInt64()
        {
            return ulong.Parse(_value);
        }

        public object As(Type type)
        {
            if (type == typeof (string))
            {
                return _value;
            }

            // This check comes before the enum and primitive tests because Nullable<T> itself is
            // neither. For example, int? with "42" recurses to int and yields 42 boxed.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                if (!string.IsNullOrEmpty(_value))
                {
                    return As(Nullable.GetUnderlyingType(type));
                }
                // A nullable target with null or empty text returns null instead of
                // parsing, since parsing empty text would throw.
                return null;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, _value);
            }

            // DateTime is not a primitive type, so it needs its own case ahead of the reflection
            // path.
            if (type == typeof (DateTime))
            {
                return AsDateTime();
            }

            if (type.IsPrimitive || type == typeof(decimal))
            {
                // This looks up the static Parse(string) that bool, char, the integer types, the
                // floating-point types and decimal each define.
                System.Reflection.MethodInfo parse
                    = type.GetMethod("Parse", new[] {typeof (string)});
                object[] parameters = new[] {_value};
                return parse.Invoke(null, parameters);
            }

            throw new ArgumentException(string.Format(
                "Unable to parse value '{0}' with type {1}", _value, type));
        }

        public T As<T>()
        {
            // A null result from As casts to null for reference and nullable targets.
            return (T)As(typeof(T));
        }
    }
}
