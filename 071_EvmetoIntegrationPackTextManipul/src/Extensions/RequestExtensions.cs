using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    /// <summary>
    /// Reads an activity input converted to a type given at run time.
    /// </summary>
    public static class RequestExtensions
    {
        public static T GetValue<T>(this IActivityRequest @this, string name)
        {
            return (T) @this.GetValue(name, typeof (T));
        }

        /// <summary>
        /// A nullable type is converted through its underlying type; any other type is used as
        /// passed.
        /// </summary>
        public static object GetValue(this IActivityRequest @this, string name, Type type)
        {
            if (type.IsNullable())
            {
                return @this.GetValue(name, Nullable.GetUnderlyingType(type));
            }
            
            return @this.Inputs[name].As(type);
        }
    }
}
