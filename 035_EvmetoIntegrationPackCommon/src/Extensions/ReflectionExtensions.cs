using System;
using System.Reflection;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for use in Reflection.
    /// </summary>
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Get a custom attribute for a member.
        /// </summary>
        public static T GetCustomAttribute<T>(this MemberInfo source) where T : Attribute
        {
            // Inherited attributes are included. When several match, only the first is returned;
            // with none, null is returned.
            var attributes = source.GetCustomAttributes(typeof(T), true);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
    }
}
