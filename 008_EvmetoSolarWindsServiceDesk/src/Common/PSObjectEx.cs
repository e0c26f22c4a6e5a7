using System;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public static class PSObjectEx
    {
        /// <summary>
        /// A missing, null or non-convertible RecordId returns false, with result set to 0.
        /// </summary>
        public static bool TryGetRecordId(this PSObject inputObject, out long result)
        {
            return inputObject.TryGetProperty("RecordId", out result);
        }

        public static bool TryGetRecordType(this PSObject inputObject, out string result)
        {
            return inputObject.TryGetProperty("RecordType", out result);
        }

        /// <summary>
        /// Try and retrieve an object with specific name and provide a converted value if possible, otherwise
        /// return default(T) if value does not exist or cannot be converted to the specified type.
        /// </summary>
        public static bool TryGetProperty<T>(this PSObject inputObject, string propertyName, out T result)
        {
            result = default(T);

            // A property that exists but holds null counts as missing.
            if (!inputObject.TryGetProperty(propertyName, out var value))
            {
                return false;
            }

            try
            {
                // Convert.ChangeType relies on IConvertible. For example, the string "42" becomes
                // 42L, while "abc" or a value out of range throws, and that is reported as false.
                result = (T)Convert.ChangeType(value, typeof(T));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Try and retrieve an object with specific name.
        /// </summary>
        public static bool TryGetProperty(this PSObject inputObject, string propertyName, out object result)
        {
            if (inputObject == null)
            {
                // Unlike a failed conversion, a null object or an empty name throws instead of
                // returning false.
                throw new ArgumentNullException(nameof(inputObject));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Parameter cannot be null or empty", nameof(propertyName));
            }

            // The Properties indexer gives null for an unknown name, so a missing property returns
            // false rather than throwing.
            result = inputObject.Properties[propertyName]?.Value;
            return result != null;
        }
    }
}
