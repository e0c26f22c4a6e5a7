using System;
using System.Collections.Generic;
using System.Globalization;

namespace Evmeto.IntegrationPack.BMC.Remedy.Interface
{
    /// <summary>
    /// A request (entry) of a form: its id and the values it holds by field id.
    /// </summary>
    public class RemedyRequest
    {
        /// <summary>
        /// Keyed by field id, so setting the same field again replaces its value; a request holds
        /// at most one value per field.
        /// </summary>
        private readonly Dictionary<uint, RemedyValue> _values = new Dictionary<uint, RemedyValue>();

        public string Id { get; set; }

        /// <summary>
        /// Exposes the dictionary itself, in its enumeration order, which callers should not rely
        /// on.
        /// </summary>
        public IEnumerable<KeyValuePair<uint, RemedyValue>> Values { get { return _values; } }

        public void SetValue(uint fieldId, RemedyValue value)
        {
            _values[fieldId] = value;
        }

        public bool TryGetValue(uint fieldId, out RemedyValue value)
        {
            return _values.TryGetValue(fieldId, out value);
        }

        /// <summary>
        /// An unset field reads as RemedyValue.Null, never null; use TryGetValue to tell "not set"
        /// from "set to Null".
        /// </summary>
        public RemedyValue GetValue(uint fieldId)
        {
            RemedyValue value;
            return _values.TryGetValue(fieldId, out value) ? value : RemedyValue.Null;
        }
    }

    /// <summary>
    /// A typed value; two values are equal when type and value are.
    /// </summary>
    public class RemedyValue
    {
        /// <summary>
        /// Shared instance. Equality is by value, so any RemedyValue of type Null with a null value
        /// equals it.
        /// </summary>
        public static readonly RemedyValue Null = new RemedyValue(RemedyDataType.Null, null);

        public RemedyValue(RemedyDataType dataType, object value)
        {
            DataType = dataType;
            Value = value;
        }

        public RemedyValue(int value) : this(RemedyDataType.Integer, value)
        {
        }

        public RemedyValue(double value) : this(RemedyDataType.Real, value)
        {
        }

        public RemedyValue(string value) : this(RemedyDataType.Character, value)
        {
        }

        public RemedyDataType DataType { get; private set; }
        public object Value { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as RemedyValue;
            // Type is compared as well, so Integer 5 and Real 5.0 differ; boxed values of
            // different CLR types (int 5, uint 5) are never equal.
            return other != null && other.DataType == DataType && Equals(other.Value, Value);
        }

        public override int GetHashCode()
        {
            return (int)DataType ^ (Value == null ? 0 : Value.GetHashCode());
        }

        public static bool operator ==(RemedyValue a, RemedyValue b)
        {
            // Two nulls are equal; a null and a non-null are not, and Equals is never called on
            // null.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(RemedyValue a, RemedyValue b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// An amount with its currency code, written "12.50 USD".
    /// </summary>
    public class CurrencyValue
    {
        public CurrencyValue(decimal value, string currency)
        {
            Value = value;
            Currency = currency;
        }

        public decimal Value { get; private set; }
        public string Currency { get; private set; }

        public static CurrencyValue Parse(string text)
        {
            // Null text reads as empty, which gives no parts and throws. "12.50" gives currency
            // ""; "1,234.50 EUR" gives 1234.50 and "EUR"; three or more parts throw.
            var parts = (text ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 1 || parts.Length > 2)
            {
                throw new FormatException("'" + text + "' is not a currency value such as 12.50 USD.");
            }

            return new CurrencyValue(decimal.Parse(parts[0], NumberStyles.Number, CultureInfo.InvariantCulture),
                parts.Length == 2 ? parts[1] : string.Empty);
        }

        public override string ToString()
        {
            // decimal keeps its scale, so 12.50m gives "12.50 USD"; Trim drops the trailing space
            // when there is no currency, which Parse reads back.
            return (Value.ToString(CultureInfo.InvariantCulture) + " " + Currency).Trim();
        }
    }
}
