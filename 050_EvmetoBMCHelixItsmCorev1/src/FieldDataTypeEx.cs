/*
 * Decides which field data types the v1 layer can turn into field objects. The listed types are
 * exactly the cases HelixFormResource.CreateField builds, so metadata filtered by this test never
 * reaches that method's throwing default.
 */
using Evmeto.BMC.Helix.Itsm.Core.Shared;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public static class FieldDataTypeEx
    {
        public static bool IsSupported(this FieldDataType source)
        {
            switch (source)
            {
                case FieldDataType.Integer:
                case FieldDataType.Real:
                case FieldDataType.Char:
                case FieldDataType.Diary:
                case FieldDataType.Enum:
                case FieldDataType.Time:
                case FieldDataType.Bitmask:
                case FieldDataType.Bytes:
                case FieldDataType.Decimal:
                case FieldDataType.Attachment:
                case FieldDataType.Currency:
                case FieldDataType.Date:
                case FieldDataType.TimeOfDay:
                    return true;
                // Any type not listed counts as unsupported, so fields of that type are dropped
                // before field creation rather than failing.
                default:
                    return false;
            }
        }
    }
}
