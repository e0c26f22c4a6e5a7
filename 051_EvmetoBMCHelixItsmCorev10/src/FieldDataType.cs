using System.Runtime.Serialization;
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents options of the field data type.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter), FieldDataType.Unknown)]
    public enum FieldDataType
    {
        /// <summary>
        /// Unknown field data type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Field data type of 4-byte signed integer.
        /// </summary>
        [EnumMember(Value = "INTEGER")]
        Integer,

        /// <summary>
        /// Field data type type of double-precision floating point number.
        /// </summary>
        [EnumMember(Value = "REAL")]
        Real,

        /// <summary>
        /// Field data type of 254-byte character string.
        /// </summary>
        [EnumMember(Value = "CHAR")]
        Char,

        /// <summary>
        /// Field data type of a multi-line text string that can contain annotations.
        /// </summary>
        [EnumMember(Value = "DIARY")]
        Diary,

        /// <summary>
        /// Field data type of 4-byte unsigned integer which can have an associated list of mutually exclusive choices.
        /// </summary>
        [EnumMember(Value = "ENUM")]
        Enum,

        /// <summary>
        /// Field data type of a 4-byte unsigned integer that represents the number of seconds that have elapsed since 12:00 AM January 1, 1970.
        /// </summary>
        [EnumMember(Value = "TIME")]
        Time,

        /// <summary>
        /// Field data type of a bitmask.
        /// </summary>
        [EnumMember(Value = "BITMASK")]
        Bitmask,

        /// <summary>
        /// Field data type of a list of bytes.
        /// </summary>
        [EnumMember(Value = "BYTES")]
        Bytes,

        /// <summary>
        /// Field data type of a string that represents a number with a fixed number of digits and a fractional part, the length of which is fixed by the data base administrator.
        /// </summary>
        [EnumMember(Value = "DECIMAL")]
        Decimal,

        /// <summary>
        /// Field data type of an attachment.
        /// </summary>
        [EnumMember(Value = "ATTACHMENT")]
        Attachment,

        /// <summary>
        /// Field data type of a monetary value.
        /// </summary>
        [EnumMember(Value = "CURRENCY")]
        Currency,

        /// <summary>
        /// Field data type of a 4-byte unsigned integer that represents a date in mm/dd/yy format.
        /// </summary>
        [EnumMember(Value = "DATE")]
        Date,

        /// <summary>
        /// Field data type of a 4-byte unsigned integer that represents a time of day in hh:mm format.
        /// </summary>
        [EnumMember(Value = "TIME_OF_DAY")]
        TimeOfDay,

        /// <summary>
        /// Field data type of a control.
        /// </summary>
        [EnumMember(Value = "CONTROL")]
        Control,

        /// <summary>
        /// Field data type of a line, rectangle, or other graphic figure.
        /// </summary>
        [EnumMember(Value = "TRIM")]
        Trim,

        /// <summary>
        /// Field data type of an attachment pool.
        /// </summary>
        [EnumMember(Value = "ATTACHMENT_POOL")]
        AttachmentPool,

        /// <summary>
        /// Field data type of a container for a group of other fields.
        /// </summary>
        [EnumMember(Value = "COLUMN")]
        Column,

        /// <summary>
        /// Field data type of a table.
        /// </summary>
        [EnumMember(Value = "TABLE")]
        Table,

        /// <summary>
        /// Field data type of a page holder.
        /// </summary>
        [EnumMember(Value = "PAGE_HOLDER")]
        PageHolder,

        /// <summary>
        /// Field data type of a page.
        /// </summary>
        [EnumMember(Value = "PAGE")]
        Page,

        /// <summary>
        /// Field data type of a view.
        /// </summary>
        [EnumMember(Value = "VIEW")]
        View,

        /// <summary>
        /// Field data type of a display control that represents a field whose display instance does not have input capability.
        /// </summary>
        [EnumMember(Value = "DISPLAY")]
        Display
    }
}
