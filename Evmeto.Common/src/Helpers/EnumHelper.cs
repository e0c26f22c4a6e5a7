using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Evmeto.Common.Helpers
{
    /// <summary>
    /// Maps enum members to and from their display text: the member's [Description], or its name when it has none.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Gets the display text of every member of the enum, in declaration order.
        /// </summary>
        /// <param name="enumType">The enum type.</param>
        /// <exception cref="ArgumentException"><paramref name="enumType" /> is not an enum.</exception>
        public static string[] GetEnumDescriptions(Type enumType)
        {
            return GetMembers(enumType).Select(GetDescription).ToArray();
        }

        /// <summary>
        /// Gets the enum value whose display text is <paramref name="description"/>.
        /// </summary>
        /// <param name="enumType">The enum type.</param>
        /// <param name="description">The display text (description, or member name when it has none).</param>
        /// <param name="ignoreCase">Whether the text is compared without regard to case.</param>
        /// <returns>The boxed enum value.</returns>
        /// <exception cref="ArgumentException">No member has that text, or <paramref name="enumType" /> is not an enum.</exception>
        public static object ParseDescription(Type enumType, string description, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var member = GetMembers(enumType).FirstOrDefault(x => string.Equals(GetDescription(x), description, comparison));
            if (member == null)
                throw new ArgumentException($"'{description}' is not a description of {enumType.Name}.", nameof(description));

            return member.GetValue(null);
        }

        private static FieldInfo[] GetMembers(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException(nameof(enumType));
            if (!enumType.IsEnum)
                throw new ArgumentException($"{enumType.Name} is not an enum.", nameof(enumType));

            return enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
        }

        private static string GetDescription(FieldInfo member)
        {
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(member, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : member.Name;
        }
    }
}
