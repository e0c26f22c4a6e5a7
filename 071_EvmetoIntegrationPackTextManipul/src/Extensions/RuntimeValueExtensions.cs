/*
 * Converts one runtime value to a type given at run time through As, and offers a generic form
 * that casts the boxed result back to T.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class RuntimeValueExtensions
    {
        public static object GetValue(this IRuntimeValue @this, Type type)
        {
            if (type.IsNullable())
            {
                // Nullable types are converted through their underlying type.
                return @this.GetValue(Nullable.GetUnderlyingType(type));
            }

            return @this.As(type);
        }

        public static T GetValue<T>(this IRuntimeValue @this)
        {
            // For T = int? the object is a boxed int, and the cast succeeds because a boxed int
            // unboxes to int?.
            return (T) @this.GetValue(typeof (T));
        }
    }
}
