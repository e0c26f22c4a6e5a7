using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.Remedy.Interface
{
    /// <summary>
    /// AR System data types, numbered as the server numbers them.
    /// </summary>
    public enum RemedyDataType
    {
        /// <summary>
        /// The numbers must match the server's numbering, so they must not be changed.
        /// </summary>
        Null = 0,
        Integer = 2,
        Real = 3,
        Character = 4,
        Diary = 5,
        Enum = 6,
        Date = 7,
        Bitmask = 8,
        Decimal = 10,
        Attachment = 11,
        Currency = 12,
        JulianDate = 13,
        TimeOfDay = 14,
        ColumnList = 33
    }

    /// <summary>
    /// Core fields that every form holds.
    /// </summary>
    public enum DataField : uint
    {
        /// <summary>
        /// Field id 7, which every form holds.
        /// </summary>
        Status = 7
    }

    public enum DateField : uint
    {
        CreateDate = 3,
        LastModifiedDate = 6
    }

    public class RemedyField
    {
        public RemedyField(uint id, string name)
        {
            Id = id;
            Name = name;
            // DefaultValue starts as RemedyValue.Null rather than null.
            DefaultValue = RemedyValue.Null;
        }

        public uint Id { get; private set; }
        public string Name { get; private set; }
        public RemedyDataType DataType { get; set; }
        public bool Required { get; set; }
        public bool DisplayOnly { get; set; }
        public RemedyValue DefaultValue { get; set; }
        public RemedyFieldLimit FieldLimit { get; set; }
    }

    public abstract class RemedyFieldLimit
    {
    }

    /// <summary>
    /// The choices of a selection field: by position, or with the numbers the form gives them.
    /// </summary>
    public class EnumFieldLimit : RemedyFieldLimit
    {
        public EnumFieldLimit(IEnumerable<string> names)
        {
            // Items are numbered by position: "Low", "High" give 0 and 1.
            Items = names.Select((x, i) => new EnumFieldItem(x, (uint)i)).ToList();
        }

        /// <summary>
        /// Keeps the given numbers, which need not start at 0 or be contiguous.
        /// </summary>
        public EnumFieldLimit(IEnumerable<EnumFieldItem> items)
        {
            Items = items.ToList();
        }

        public IList<EnumFieldItem> Items { get; private set; }
    }

    public class EnumFieldItem
    {
        public EnumFieldItem(string name, uint number)
        {
            Name = name;
            Number = number;
        }

        public string Name { get; private set; }
        public uint Number { get; private set; }
    }
}
