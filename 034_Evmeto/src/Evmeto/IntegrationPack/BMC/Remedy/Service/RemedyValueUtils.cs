/*
 * Turns managed RemedyValue objects into native ARValueStruct records. RemedyValueToARValueStruct
 * switches on the value's DataType and hands off to one helper per type. Each helper writes the
 * dataType tag and then fills the matching member of the struct's union u. Integer, real, time,
 * date, enum and bitmask values are unboxed straight into the union. Char, diary, decimal and
 * currency values are copied into native memory allocated through the held InteropUtils, whose
 * encoding decides how the strings are encoded. Nothing here frees that memory; after the call it
 * is reachable only through the filled struct.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    /// <summary>
    /// Utilities for serializing/deserializing Remedy value objects
    /// </summary>
    public partial class RemedyValueUtils
    {
        /// <summary>
        /// Supplies string conversion and its encoding; set once at construction and used by every
        /// string-valued helper.
        /// </summary>
        private InteropUtils _interopUtils;

        private RemedyValueUtils()
        {
        }

        private RemedyValueUtils(InteropUtils interopUtils)
        {
            _interopUtils = interopUtils;
        }

        /// <summary>
        /// Create a new RemedyValueUtils
        /// </summary>
        /// <param name="interopUtils">InteropUtils instance</param>
        /// <returns>A RemedyValueUtils instance</returns>
        public static RemedyValueUtils Create(InteropUtils interopUtils)
        {
            // Each call returns a fresh instance sharing the given InteropUtils, so string values
            // follow the encoding the caller picked.
            return new RemedyValueUtils(interopUtils);
        }

        /// <summary>
        /// Convert Remedy value to ARValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        public unsafe void RemedyValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            // Each helper sets both the tag and the union member, so the two stay in step; a
            // DataType with no case here leaves the struct untouched.
            switch (value.DataType)
            {
                case RemedyDataType.RD_NULL:
                    // Only the tag is set; a null value carries no payload, so the union is left
                    // as it was.
                    valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_NULL;
                    break;

                case RemedyDataType.RD_KEYWORD:
                    break;

                case RemedyDataType.RD_INTEGER:
                    IntegerValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_REAL:
                    RealValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_CHAR:
                    CharValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_DIARY:
                    DiaryValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_ENUM:
                    EnumValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_TIME:
                    TimeValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_BITMASK:
                    BitmaskValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_BYTES:
                    break;

                case RemedyDataType.RD_DECIMAL:
                    DecimalValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_ATTACH:
                    AttachmentValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_CURRENCY:
                    CurrencyValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_DATE:
                    DateValueToARValueStruct(value, valueStruct);
                    break;

                case RemedyDataType.RD_TIME_OF_DAY:
                    TimeOfDayValueToARValueStruct(value, valueStruct);
                    break;
            }
        }

        /// <summary>
        /// Convert RemedyValue to ARCharValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void CharValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            // Value must hold a string, or the cast throws InvalidCastException.
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_CHAR;
            // A new zero-terminated native buffer is allocated and the struct keeps its pointer;
            // in UTF-8 mode its size is the encoded length plus one, so "abc" takes 4 bytes.
            valueStruct->u.charVal = _interopUtils.ManagedToNativeString((string)value.Value);
        }

        /// <summary>
        /// Convert RemedyValue to ARIntegerValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void IntegerValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_INTEGER;
            // Unboxing needs Value to hold a boxed int exactly; a boxed long or short throws
            // InvalidCastException instead of converting.
            valueStruct->u.intVal = (int)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to ARRealValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void RealValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_REAL;
            // Value must be a boxed double; a boxed float or int fails this unboxing cast.
            valueStruct->u.realVal = (double)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to ARDiaryValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void DiaryValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_DIARY;
            // Diary text is handled like char text, as its own newly allocated native string.
            valueStruct->u.diaryVal = _interopUtils.ManagedToNativeString((string)value.Value);
        }

        /// <summary>
        /// Convert RemedyValue to ARTimeValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void TimeValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_TIME;
            // Written as an int like the integer case, so the same exact-type unboxing rule
            // applies.
            valueStruct->u.timeVal = (int)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to ARBitmaskValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void BitmaskValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_BITMASK;
            // Bitmask values unbox as uint, so a boxed int such as 3 throws even though it would
            // fit.
            valueStruct->u.maskVal = (uint)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to ARDecimalValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void DecimalValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_DECIMAL;
            // Decimal values travel as text, so Value must be a string holding the number, for
            // example "12.50"; no numeric parsing happens here.
            valueStruct->u.decimalVal = _interopUtils.ManagedToNativeString((string)value.Value);
        }

        /// <summary>
        /// Convert RemedyValue to ARCurrencyValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void CurrencyValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            // Throws InvalidCastException if Value holds anything other than a CurrencyValue.
            var currencyValue = (CurrencyValue)value.Value;

            // The currency struct gets its own allocation, and only its pointer goes into the
            // union.
            var currencyPtr = (ARCurrencyStruct*)RemedyMemory.Malloc((uint)sizeof(ARCurrencyStruct));
            // Nothing here clears the fresh allocation, so the list count and pointer are set
            // explicitly to start the function list empty.
            currencyPtr->funcList.numItems = 0;
            currencyPtr->funcList.funcCurrencyList = null;
            // The amount is kept as a string in a separately allocated native buffer.
            currencyPtr->value = _interopUtils.ManagedToNativeString(currencyValue.Value);

            // The code is written into the fixed array inside the struct rather than a new buffer.
            // The size passed leaves room for the terminator, and in UTF-8 mode a code whose
            // encoded length reaches that size throws StringExceedsMaxLength.
            _interopUtils.ManagedToNativeString(currencyValue.CurrencyCode, currencyPtr->currencyCode, Constants.AR_MAX_CURRENCY_CODE_SIZE + 1);

            // Tag and pointer are written only after the struct is fully built, so a throw above
            // leaves valueStruct unchanged.
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_CURRENCY;            
            valueStruct->u.currencyVal = currencyPtr;
        }

        /// <summary>
        /// Convert RemedyValue to ARDateValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void DateValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_DATE;
            // Dates are stored as an int and follow the same exact unboxing rule as integers.
            valueStruct->u.dateVal = (int)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to ARTimeOfDayValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void TimeOfDayValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_TIME_OF_DAY;
            // Time of day is also a plain int; a boxed value of any other type throws here.
            valueStruct->u.timeOfDayVal = (int)value.Value;
        }

        /// <summary>
        /// Convert RemedyValue to AREnumValueStruct
        /// </summary>
        /// <param name="value">RemedyValue</param>
        /// <param name="valueStruct">ARValueStruct pointer</param>
        private unsafe void EnumValueToARValueStruct(RemedyValue value, ARValueStruct* valueStruct)
        {
            valueStruct->dataType = RemedyValueDataType.AR_DATA_TYPE_ENUM;
            // The enum's numeric value is written, not its name; Value must be a boxed uint, as
            // for bitmasks.
            valueStruct->u.enumVal = (uint)value.Value;
        }
    }
}
