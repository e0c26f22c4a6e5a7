using System;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Extensions for <see cref="Type"/> instances.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Gets the default value of the type: null for reference types, the zero value (0, false, ...) for value types.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static object GetDefault(this Type source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            return source.IsValueType ? Activator.CreateInstance(source) : null;
        }

        /// <summary>
        /// Determines whether the type is a <see cref="Nullable{T}"/>; reference types give false.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool IsNullable(this Type source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            return Nullable.GetUnderlyingType(source) != null;
        }

        /// <summary>
        /// Determines whether the type represents a numeric type.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static bool IsNumeric(this Type source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Enums report their underlying type code and count as numeric; nullable types
            // report Object and do not.
            switch (Type.GetTypeCode(source))
            {
                case TypeCode.Byte:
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
