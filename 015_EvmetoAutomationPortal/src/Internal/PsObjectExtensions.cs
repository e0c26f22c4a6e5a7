/*
 * Reads named properties from PowerShell PSObject instances and converts them to requested CLR
 * types. The generic TryGetPropertyValue builds on the object overload, which looks the name up in
 * the PSObject's property collection. GetPropertyValue and GetResourceId are thin wrappers: the
 * first turns a missing property into the type's default, the second turns it into an exception.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using EnsureThat;

namespace Evmeto.AutomationPortal.Internal
{
    internal static class PsObjectExtensions
    {
        /// <summary>
        /// The Try result is discarded, so a missing property and a property holding null both
        /// return default(T), for example 0 for int.
        /// </summary>
        public static T GetPropertyValue<T>(this PSObject source, string propertyName)
        {
            TryGetPropertyValue(source, propertyName, out T result);
            return result;
        }

        public static int GetResourceId(this PSObject source)
        {
            // A value such as a long 42 is converted to int 42 by the generic overload.
            if (!source.TryGetPropertyValue("ID", out int result))
            {
                throw new KeyNotFoundException("The source object does not contain an ID property.");
            }

            return result;
        }

        public static bool IsValueWrapper(this PSObject source)
        {
            var baseObject = source?.BaseObject;
            // A PSCustomObject is a property bag, not a wrapped value, so it is excluded before
            // the type checks.
            if (baseObject == null || baseObject is PSCustomObject)
            {
                return false;
            }

            // Strings are not primitive, so a PSObject wrapping a string returns false, while one
            // wrapping an int, bool or double returns true.
            return (baseObject is decimal) || (baseObject is DateTime) || (baseObject is DateTimeOffset) || baseObject.GetType().IsPrimitive;
        }

        public static bool TryGetPropertyValue<TResult>(this PSObject source, string propertyName, out TResult result)
        {
            if (!source.TryGetPropertyValue(propertyName, out object value))
            {
                result = default;
                return false;
            }

            // A property that exists but holds null counts as found: the method returns true with
            // default(TResult).
            if (value == null)
            {
                result = default;
                return true;
            }

            var type = typeof(TResult);
            // An exact type match is cast directly, which avoids Convert.ChangeType.
            if (value.GetType() == type)
            {
                result = (TResult) value;
                return true;
            }

            try
            {
                // Only FormatException is rewrapped; InvalidCastException or OverflowException
                // from ChangeType, for example a long too large for int, propagate unchanged.
                result = (TResult)System.Convert.ChangeType(value, type);
                return true;
            }
            catch (System.FormatException ex)
            {
                throw new System.FormatException($"The ID property is not va valid resource ID. {ex.Message}");
            }
        }

        public static bool TryGetPropertyValue(this PSObject source, string propertyName, out object result)
        {
            // The indexer yields null for an unknown name, which is how a missing property is
            // detected; a null source throws from Ensure before any lookup.
            var property = Ensure.Any.IsNotNull(source, nameof(source)).Properties[propertyName];
            if (property == null)
            {
                result = null;
                return false;
            }

            result = property.Value;
            return true;
        }
    }
}
