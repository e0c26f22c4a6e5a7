/*
 * Reads a named property of a PSObject converted to a requested type. Strings come from ToString,
 * int and bool are unboxed directly, and any other type returns the raw value. Any failure inside
 * the conversion surfaces as FormatException naming the property and type.
 */
using System;
using System.Management.Automation;
using System.Globalization;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    /// <summary>
    /// PSObject Extensions
    /// </summary>
    public static class PsObjectExtensions
    {
        /// <summary>
        /// Get PSObject Property
        /// </summary>
        public static object GetProperty(this PSObject psObject, string propertyName, Type type)
        {
            try
            {
                // An unknown property name gives a null entry here, and the resulting
                // NullReferenceException becomes the FormatException below.
                object value = psObject.Properties[propertyName].Value;
                if (value == null)
                {
                    return null;
                }

                if (type == typeof(string))
                {
                    return value.ToString();
                }
                if (type == typeof(int))
                {
                    // An unboxing cast, so it succeeds only for a boxed int; a boxed long 5, for
                    // example, throws InvalidCastException and becomes a FormatException.
                    return (int)value;
                }
                if (type == typeof(bool))
                {
                    return (bool)value;
                }
                return value;
            }
            catch (Exception)
            {
                // The original exception is not kept; only the property name and type name reach
                // the message.
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Could not convert value of '{0}' to {1}", propertyName, type.Name));
            }
        }

        public static T GetProperty<T>(this PSObject psObject, string propertyName)
        {
            // When T is a non-nullable value type and the property is null, this cast throws
            // outside the try block, so the error is not a FormatException.
            return (T) GetProperty(psObject, propertyName, typeof(T));
        }

        public static object GetProperty(this PSObject psObject, string propertyName)
        {
            return GetProperty<object>(psObject, propertyName);
        }
    }
}
