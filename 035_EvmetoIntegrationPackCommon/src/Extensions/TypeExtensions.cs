using System;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="Type"/> instances.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Determines whether the type represents a numeric type.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>True if the type is numeric, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool IsNumeric(this Type source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Enums report their underlying TypeCode, so an int-based enum counts as numeric.
            // Nullable types report Object and do not.
            switch (Type.GetTypeCode(source))
            {
                case TypeCode.Byte:
                // Char is included, so char outputs are treated as numbers.
                case TypeCode.Char:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                case TypeCode.Single:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;

                default:
                    return false;
            }
        }
    }
}
