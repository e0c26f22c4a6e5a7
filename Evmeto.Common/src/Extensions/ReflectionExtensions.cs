using System;
using System.Reflection;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Extensions for use in Reflection.
    /// </summary>
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Gets the first attribute of type <typeparamref name="T"/> on the member, or null when it has none.
        /// </summary>
        /// <param name="source">The member (type, property, method...).</param>
        /// <param name="inherit">Whether to search the member's ancestors too.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static T GetAttribute<T>(this MemberInfo source, bool inherit) where T : Attribute
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Attribute.GetCustomAttributes honours inherit for properties and events too, which
            // MemberInfo.GetCustomAttributes does not.
            var attributes = Attribute.GetCustomAttributes(source, typeof(T), inherit);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Gets the first attribute of type <typeparamref name="T"/> on the member or its ancestors, or null.
        /// </summary>
        /// <remarks>
        /// Called as a static method, not as an extension: an extension of this name and receiver would be
        /// ambiguous with System.Reflection.CustomAttributeExtensions in files importing both namespaces.
        /// </remarks>
        public static T GetCustomAttribute<T>(MemberInfo source) where T : Attribute
        {
            return source.GetAttribute<T>(true);
        }
    }
}
