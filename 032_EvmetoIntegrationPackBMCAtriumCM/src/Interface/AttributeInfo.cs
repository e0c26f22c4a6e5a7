using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface
{
    /// <summary>
    /// Attribute data types, numbered as the AR System server numbers them.
    /// </summary>
    public enum RemedyDataType
    {
        /// <summary>
        /// Fields casts the server's type number straight to this enum, so these values must not be
        /// renumbered. A number with no name here reaches ToValue's default branch as text.
        /// </summary>
        Illegal = 0,
        Integer = 2,
        Real = 3,
        Character = 4,
        Diary = 5,
        Enum = 6,
        DateTime = 7,
        Ulong = 8,
        Decimal = 10,
        Currency = 12,
        DateOnly = 13,
        Time = 14
    }

    /// <summary>
    /// This is cast from the server's "option" number, and Optional (2) is used when that is
    /// missing.
    /// </summary>
    public enum EntryMode
    {
        Required = 1,
        Optional = 2,
        System = 3,
        DisplayOnly = 4
    }

    /// <summary>
    /// An attribute of a class: its id (such as OBJSTR_ATTR_ID_INSTANCE_ID), name, type and limits.
    /// </summary>
    public class AttributeInfo
    {
        public AttributeInfo(string id, string name)
        {
            Id = id;
            Name = name;
            // DefaultValue starts as RemedyValue.Null, not null, so callers can compare it without
            // a null check.
            DefaultValue = RemedyValue.Null;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public RemedyDataType DataType { get; set; }
        public EntryMode EntryMode { get; set; }
        public RemedyValue DefaultValue { get; set; }
        public AttributeLimit Limits { get; set; }
    }

    /// <summary>
    /// What an attribute accepts; enum attributes hold an EnumLimit.
    /// </summary>
    public class AttributeLimit
    {
        public AttributeLimit(RemedyDataType dataType)
        {
            DataType = dataType;
        }

        public RemedyDataType DataType { get; private set; }
    }

    /// <summary>
    /// The choices of a selection attribute, stored by position.
    /// </summary>
    public class EnumLimit : AttributeLimit
    {
        public EnumLimit(IEnumerable<string> names) : base(RemedyDataType.Enum)
        {
            Items = names.Select(x => new EnumItem(x)).ToList();
        }

        public IList<EnumItem> Items { get; private set; }

        /// <summary>
        /// The comparison is exact and case-sensitive; the first match wins, and -1 means no such
        /// name.
        /// </summary>
        public int IndexOf(string name)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (Items[i].Name == name)
                {
                    return i;
                }
            }

            return -1;
        }

        public string ToString(uint value)
        {
            // A value past the end of the list prints as its number: with three items, 5 gives
            // "5".
            return value < Items.Count ? Items[(int)value].Name : value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class EnumItem
    {
        public EnumItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AttributeValue
    {
        public AttributeValue(string name, RemedyValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public RemedyValue Value { get; private set; }
    }

    /// <summary>
    /// An instance of a class: its values by attribute name.
    /// </summary>
    public class InstanceInfo
    {
        private readonly Dictionary<string, RemedyValue> _values = new Dictionary<string, RemedyValue>();

        /// <summary>
        /// Replaces any earlier value stored under the same name.
        /// </summary>
        public void SetValue(string name, RemedyValue value)
        {
            _values[name] = value;
        }

        /// <summary>
        /// Unlike GetValue, this tells a missing name apart from a stored Null.
        /// </summary>
        public bool TryGetValue(string name, out RemedyValue value)
        {
            return _values.TryGetValue(name, out value);
        }

        public RemedyValue GetValue(string name)
        {
            RemedyValue value;
            return _values.TryGetValue(name, out value) ? value : RemedyValue.Null;
        }

        public RemedyValue GetValue(AttributeInfo attribute)
        {
            return GetValue(attribute.Name);
        }
    }

    /// <summary>
    /// A typed value; two values are equal when type and value are.
    /// </summary>
    public class RemedyValue
    {
        public static readonly RemedyValue Null = new RemedyValue(RemedyDataType.Illegal, null);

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

        public T GetValue<T>()
        {
            // Uses the invariant culture, so "1.5" reads the same on any machine. On Null, a
            // value-type target throws.
            return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RemedyValue;
            // Values compare with object.Equals, so a boxed int 2 and a boxed uint 2 differ even
            // when DataType matches.
            return other != null && other.DataType == DataType && Equals(other.Value, Value);
        }

        public override int GetHashCode()
        {
            // Equal values share type and value, so they hash alike.
            return (int)DataType ^ (Value == null ? 0 : Value.GetHashCode());
        }

        public static bool operator ==(RemedyValue a, RemedyValue b)
        {
            // Two null references are equal, and a null left side never equals an instance.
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
            // "12.50 USD" gives 12.50 and "USD", and "12.50" alone gives an empty currency. Null,
            // empty or three-part text throws FormatException. NumberStyles.Number also accepts
            // "1,234.50".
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
            // Trim drops the trailing space when there is no currency, so 12.50 prints as "12.50".
            return (Value.ToString(CultureInfo.InvariantCulture) + " " + Currency).Trim();
        }
    }
}
