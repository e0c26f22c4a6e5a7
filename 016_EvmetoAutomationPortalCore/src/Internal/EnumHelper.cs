using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.AutomationPortal.Core.Internal
{
    /// <summary>
    /// Maps enum members to and from their Description texts.
    /// </summary>
    public static class EnumHelper
    {
        public static IEnumerable<string> GetEnumDescriptions<T>() where T : Enum => GetEnumDescriptions(typeof(T));

        /// <summary>
        /// The descriptions of the members in declaration order, obsolete members left out.
        /// </summary>
        public static IEnumerable<string> GetEnumDescriptions(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<Enum>().Where(x => !x.IsObsolete()).Select(x => x.GetEnumDescription());
        }

        public static T GetValueFromDescription<T>(string description) where T : Enum
        {
            if (TryGetValueFromDescription<T>(description, out var result))
                return result;
            // Unknown text throws ArgumentException; use TryGetValueFromDescription to test
            // without throwing.
            throw new ArgumentException($"'{description}' is not a valid {typeof(T).Name}.", nameof(description));
        }

        public static bool TryGetValueFromDescription<T>(string description, out T result) where T : Enum
        {
            foreach (Enum value in Enum.GetValues(typeof(T)))
            {
                // Case-insensitive, and the first match in Enum.GetValues order wins. Obsolete
                // members still match here although GetEnumDescriptions leaves them out.
                if (string.Equals(value.GetEnumDescription(), description, StringComparison.OrdinalIgnoreCase))
                {
                    result = (T)(object)value;
                    return true;
                }
            }

            result = default;
            return false;
        }
    }
}
