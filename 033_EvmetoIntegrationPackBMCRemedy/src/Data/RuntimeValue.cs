/*
 * Holds one value as a string and turns it into .NET types on demand for the Orchestrator
 * runtime-value interface. Every constructor stores a string, so format errors show up only when a
 * value is read. As(Type) picks a conversion by type and calls itself again for nullable types.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
	using System;
	using System.Globalization;

	using Extensions;

	using Microsoft.SystemCenter.Orchestrator.Integration;

	public class RuntimeValue : IRuntimeValue
	{
	    private readonly string _value;

	    /// <summary>
	    /// A null object is stored as a null string, so AsString returns null and the parsing
	    /// accessors throw.
	    /// </summary>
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
			_value = value.ToOrchestratorString();
		}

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
			return DateTime.ParseExact(_value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		}

		public decimal AsDecimal()
		{
			// Uses the current culture, unlike AsDateTime, which uses a fixed format with the
			// invariant culture.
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

		public string AsString()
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
			if(type == typeof(string))
			{
				return _value;
			}

			// Nullable type
			if(Nullable.GetUnderlyingType(type) != null)
			{
				// A null or empty value gives null; otherwise the inner type is converted, so int?
				// with "5" gives a boxed 5.
				return string.IsNullOrEmpty(_value)
					? null
					: As(Nullable.GetUnderlyingType(type));
			}

			// Enum
			if(type.IsEnum)
			{
				return Enum.Parse(type, _value);
			}

			// DateTime
			if(type == typeof(DateTime))
			{
				return AsDateTime();
			}

			// int, long, etc
			if(type.IsPrimitive || type == typeof(decimal))
			{
				// Calls the type's static Parse(string) through reflection, so typeof(int) with
				// "42" returns a boxed 42.
				return type.GetMethod("Parse", new[] { typeof(string) }).Invoke(null, new[] { _value });
			}

			throw new ArgumentException(string.Format("Unable to parse value '{0}' with type {1}", _value, type));
		}

		public T As<T>()
		{
			// The cast unboxes the result, and null is returned unchanged for nullable T.
			return (T)As(typeof(T));
		}
	}
}
