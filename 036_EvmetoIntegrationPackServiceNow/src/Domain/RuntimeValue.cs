/*
 * Stores a single value as a string and converts it to a typed value on demand. The constructors
 * normalize their input: a non-null object becomes its ToString and null stays null, while a
 * DateTime is formatted with ToOrchestratorString. The typed accessors and As(Type) parse that
 * stored string each time they are called, so a malformed or null value throws at read time, not
 * at construction.
 */
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class RuntimeValue : IRuntimeValue
    {
        private readonly string _value;

        public RuntimeValue(object value)
            : this(value == null ? null : value.ToString())
        {
        }

        public RuntimeValue(string value)
        {
            _value = value;
        }

        public RuntimeValue(DateTime value)
        {
            // A UTC time is converted to local time before formatting. Local and Unspecified times
            // are formatted as they are.
            if (value.Kind == DateTimeKind.Utc)
            {
                _value = value.ToLocalTime().ToOrchestratorString();
            }
            else
            {
                _value = value.ToOrchestratorString();
            }
        }

        /// <summary>
        /// Each accessor calls the target type's Parse on the stored string, so a null or badly
        /// formed value throws here.
        /// </summary>
        public bool AsBoolean() => bool.Parse(_value);

        public byte AsByte() => byte.Parse(_value);

        public char AsChar() => char.Parse(_value);

        public DateTime AsDateTime() => _value.ParseOrchestratorNowDateTime();

        public decimal AsDecimal() => decimal.Parse(_value);

        public double AsDouble() => double.Parse(_value);

        public short AsInt16() => short.Parse(_value);

        public float AsSingle() => float.Parse(_value);

        public int AsInt32() => int.Parse(_value);

        public long AsInt64() => long.Parse(_value);

        public sbyte AsSByte() => sbyte.Parse(_value);

        public string AsString() => _value;

        public ushort AsUInt16() => ushort.Parse(_value);

        public uint AsUInt32() => uint.Parse(_value);

        public ulong AsUInt64() => ulong.Parse(_value);

        public object As(Type type)
        {
            if (type == typeof(string))
            {
                return _value;
            }

            // For a nullable type, a null or empty value gives null. Anything else is converted as
            // the underlying type: for example, "5" as int? becomes 5.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                return string.IsNullOrEmpty(_value) ? null : As(Nullable.GetUnderlyingType(type));
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, _value);
            }

            if (type == typeof(DateTime))
            {
                return AsDateTime();
            }

            // Primitive types and decimal are parsed through their public static Parse(string),
            // found by reflection. For example, typeof(int) calls int.Parse.
            if (type.IsPrimitive || type == typeof(decimal))
            {
                var parseMethod = type.GetMethod("Parse", new[] { typeof(string) });
                return parseMethod.Invoke(null, new[] { _value });
            }

            throw new ArgumentException(string.Format("Unable to parse value '{0}' with type {1}", _value, type));
        }

        /// <summary>
        /// The result of As(Type) is cast to T, which unboxes value types.
        /// </summary>
        public T As<T>() => (T)As(typeof(T));
    }
}
