/*
 * Reads a named property from a PSObject. A missing property or a null value gives null, and a
 * nested PSObject is unwrapped to its BaseObject. Lookup failures are rethrown as FormatException.
 * The typed overloads convert the value to a string only when string is requested; for any other
 * type they return or cast the value unchanged.
 */
using System;
using System.Globalization;
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    public static class PsObjectExtensions
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="psObject">The ps object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static object GetValue(this PSObject psObject, string propertyName)
        {
            try
            {
                PSPropertyInfo psPropertyInfo = psObject.Properties[propertyName];

                if (psPropertyInfo == null)
                {
                    return null;
                }

                if (psPropertyInfo.Value == null)
                {
                    return null;
                }

                // Unwrapping gives callers the underlying .NET value instead of the PowerShell
                // wrapper.
                if (psPropertyInfo.Value is PSObject)
                {
                    PSObject outlierObject = psPropertyInfo.Value as PSObject;
                    if (outlierObject == null)
                    {
                        return null;
                    }

                    return outlierObject.BaseObject;
                }

                return psPropertyInfo.Value;
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is kept, inside the new message. The
                // FormatException carries no inner exception.
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, 
                    "Could not retrieve value of '{0}' property.  Inner exception: {1}", propertyName, ex.Message));
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="psObject">The ps object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static object GetValue(this PSObject psObject, string propertyName, Type type)
        {
            object retVal = GetValue(psObject, propertyName);
            try
            {
                // Only string gets a conversion. Any other requested type receives the raw value,
                // so the cast in GetValue<T> must match it exactly.
                if (type == typeof(string) && retVal != null)
                {
                    return retVal.ToString();
                }
                return retVal;
            }
            catch (Exception ex)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "Could not convert value of '{0}' to {1}.  Inner exception: {2}.", propertyName, type.Name, ex.Message));
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="psObject">The ps object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static T GetValue<T>(this PSObject psObject, string propertyName)
        {
            // This cast sits outside any try. For example, a property holding Int32 read as
            // GetValue<long> throws InvalidCastException, and a null value read as a value type
            // throws NullReferenceException.
            return (T)GetValue(psObject, propertyName, typeof(T));
        }
    }
}
