/*
 * IsNullable is true for Nullable<T> types such as int?, and false for int or other generic types
 * such as List<int>.
 */
using System;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class TypeExtensions
    {
        public static bool IsNullable(this Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
