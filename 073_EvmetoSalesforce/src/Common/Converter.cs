/*
 * Static wrappers that turn loosely typed values, such as hashtable entries, into specific types.
 * Each call creates a fresh ValueConverter and passes the value to its generic Convert<T>. All
 * conversion rules, including what happens on failure, therefore come from that converter.
 */
using System;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Salesforce.Common
{
    class Converter
    {
        internal static string ToString(object value)
        {
            // The converter is held as ValueConverterBase, so only the base class's Convert<T> is
            // used. A new instance per call means no state is shared between conversions.
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<string>(value);
        }

        internal static DateTime ToDateTime(object value)
        {
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<DateTime>(value);
        }

        internal static bool ToBool(object value)
        {
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<bool>(value);
        }

        internal static byte ToByte(object value)
        {
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<byte>(value);
        }

        internal static int ToInt(object value)
        {
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<int>(value);
        }

        internal static uint ToUint(object value)
        {
            ValueConverterBase converter = new ValueConverter();
            return converter.Convert<uint>(value);
        }

        internal static double ToDouble(object value)
        {
            ValueConverterBase converter = new ValueConverter();

            return converter.Convert<double>(value);
        }
    }
}
