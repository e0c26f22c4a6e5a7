/*
 * Declares the enum types used by the form and field metadata, plus two extension methods that
 * classify or translate them. SchemaType, FieldOption, FieldDataType and CreateMode carry a
 * JsonConverter attribute that passes SafeStringEnumConverter one member of the same enum.
 * CharMenuType has no converter attribute, so Json.NET handles it with its default numeric form.
 * IsSupported narrows schema types to the ones the code accepts, and ToFieldType maps a field
 * option onto a FieldType.
 */
using Evmeto.BMC.Helix.Itsm.Core.Shared;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    [JsonConverter(typeof(SafeStringEnumConverter), SchemaType.View)]
    public enum SchemaType
    {
        Regular = 1,
        Join = 2,
        View = 3,
        Dialog = 4,
        Vendor = 5
    }

    public static class SchemaTypeEx
    {
        /// <summary>
        /// Only Regular and Join return true. View, Dialog, Vendor and any number cast to
        /// SchemaType outside the declared members return false.
        /// </summary>
        public static bool IsSupported(this SchemaType source)
        {
            switch (source)
            {
                case SchemaType.Regular:
                case SchemaType.Join:
                    return true;
                default:
                    return false;
            }
        }
    }

    [JsonConverter(typeof(SafeStringEnumConverter), FieldOption.System)]
    public enum FieldOption
    {
        Required = 1,
        Optional = 2,
        System = 3,
        DisplayOnly = 4,
        Calculated = 5
    }

    public static class FieldOptionExtensions
    {
        public static FieldType ToFieldType(this FieldOption option)
        {
            switch (option)
            {
                case FieldOption.Required:
                    return FieldType.Required;
                case FieldOption.Optional:
                    return FieldType.Optional;
                case FieldOption.System:
                    return FieldType.System;
                case FieldOption.DisplayOnly:
                    return FieldType.DisplayOnly;
                // Calculated and any undeclared value land here and map to System, which is the
                // same result as FieldOption.System.
                default:
                    return FieldType.System;
            }
        }
    }

    [JsonConverter(typeof(SafeStringEnumConverter), FieldDataType.Null)]
    public enum FieldDataType
    {
        Null = 0,
        Keyword = 1,
        Integer = 2,
        Real = 3,
        Char = 4,
        Diary = 5,
        Enum = 6,
        Time = 7,
        Bitmask = 8,
        Bytes = 9,
        Decimal = 10,
        Attachment = 11,
        Currency = 12,
        Date = 13,
        TimeOfDay = 14,
        AttachmentPool = 37
    }

    [JsonConverter(typeof(SafeStringEnumConverter), CreateMode.Open)]
    public enum CreateMode
    {
        [JsonProperty]
        Open,
        Protected
    }

    public enum CharMenuType
    {
        None = 0,
        List = 1,
        Query = 2,
        File = 3,
        Sql = 4,
        ServerSide = 5,
        DataDictionary = 6
    }
}
