using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Wrappers that route through the type-dispatching GetValue below.
        /// </summary>
        public static IEnumerable<string> AsStringList(this IRuntimeValue runtimeValue)
        {
            return runtimeValue.GetValue<IEnumerable<string>>();
        }

        public static SecureString AsSecureString(this IRuntimeValue runtimeValue)
        {
            return runtimeValue.GetValue<SecureString>();
        }

        /// <summary>
        /// Converts the raw activity input to the requested type; every failure is rethrown as a
        /// FormatException that names the input and the type.
        /// </summary>
        public static object GetValue(this IRuntimeValue runtimeValue, Type type)
        {
            try
            {
                if (type == typeof(SecureString))
                    return MakesSecureString(runtimeValue.AsString());

                // Comma-separated text becomes a trimmed array, and empty or blank input gives
                // null.
                if (type == typeof(IEnumerable<string>))
                    return MakeStringArray(runtimeValue.AsString());

                if (type == typeof(IEnumerable<int>))
                    return MakeIntegerArray(runtimeValue.AsString());

                // Parsed with the invariant culture, so the same text reads alike on every machine
                // locale.
                if (type == typeof(TimeSpan))
                    return TimeSpan.Parse(runtimeValue.AsString(), CultureInfo.InvariantCulture);

                return runtimeValue.As(type);
            }
            catch (Exception ex)
            {
                // The exception thrown by IRuntimeValue.* is not as informative in IO as it should be.
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Could not convert '{0}' to {1}.  Inner exception: {2}.",
                        runtimeValue.AsString(), type.Name, ex.Message));
            }
        }

        /// <summary>
        /// Copies the text one character at a time; a null string throws, and that is reported as a
        /// FormatException.
        /// </summary>
        private static SecureString MakesSecureString(string str)
        {
            var message = new SecureString();
            foreach (var character in str.ToCharArray())
            {
                message.AppendChar(character);
            }
            return message;
        }

        public static T GetValue<T>(this IRuntimeValue runtimeValue)
        {
            return (T)runtimeValue.GetValue(typeof(T));
        }

        /// <summary>
        /// Every conversion failure yields false with default(T), without saying why it failed.
        /// </summary>
        public static bool TryGetValue<T>(this IRuntimeValue runtimeValue, out T value)
        {
            try
            {
                value = (T)runtimeValue.GetValue(typeof(T));
                return true;
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }

        private static IEnumerable<string> MakeStringArray(string str)
        {
            return string.IsNullOrEmpty(str) || string.IsNullOrEmpty(str.Trim())
                ? null :
                str.Trim().Split(',').Select(x => x.Trim()).ToArray();
        }

        /// <summary>
        /// Items are parsed without trimming or a culture, so an invalid item throws and the whole
        /// list fails.
        /// </summary>
        private static IEnumerable<int> MakeIntegerArray(string str)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(str.Trim()))
                return null;

            var strArray = str.Trim().Split(',');
            var intArray = new List<int>(strArray.Count());
            intArray.AddRange(strArray.Select(strItem => int.Parse(strItem)));
            return intArray.ToArray();
        }
    }
}
