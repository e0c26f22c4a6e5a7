using System;
using System.Linq;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Extensions to the .NET Type object
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Determines whether the specified type is Nullable.
        /// </summary>
        /// <param name="type">The type.</param>
        public static bool IsNullable(this Type type)
        {
            // True only for Nullable<T>; reference types return false even though they can hold
            // null.
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// Determines the specified type inherits from the base type
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>True if the specified type inherits from the base type, otherwise false.</returns>
        public static bool IsBaseType(this Type type, Type baseType)
        {
            // Walks the base type chain. Passing typeof(object) as the base type always returns
            // false, because the loop stops before comparing it.
            while (type != typeof(object))
            {
                if (type == null) return false;
                if (type == baseType) return true;
                type = type.BaseType;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified source is numeric.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <exception cref="ArgumentNullException">source</exception>
        public static bool IsNumeric(this Type source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Char counts as numeric here because its type code is listed.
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
            }

            return false;
        }

        /// <summary>
        /// Gets the default value for the specified type.
        /// </summary>
        /// <param name="sourceType">The type.</param>
        /// <remarks>Added locally because the version in the integration module common ishnt accessible outside the assembly</remarks>
        public static object GetDefault(this Type sourceType)
        {
            // If the specified type is not a value type (e.g. a class), just return null
            if (!sourceType.IsValueType)
            {
                return null;
            }
            
            // A value type always has a parameterless constructor, so this gives its zero value,
            // for example 0 or false.
            return Activator.CreateInstance(sourceType);
        }
    }
}
