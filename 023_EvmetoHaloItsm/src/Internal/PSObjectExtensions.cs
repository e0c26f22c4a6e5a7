using Evmeto.HaloItsm.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Helpers that build and read the PowerShell objects the cmdlets emit and accept.
    /// </summary>
    internal static class PSObjectExtensions
    {
        public static string BuildAdvancedQuery<T>(this ICollection<PSObject> filters)
        {
            // An empty filter list gives an empty query, so callers can append it without
            // checking; a null collection throws here.
            if (!filters.Any())
            {
                return string.Empty;
            }

            var parser = new Evmeto.IntegrationModule.Common.FilterDescriptorParser();
            var filterDescriptors = parser.ParseFilters(filters);

            return filterDescriptors.BuildAdvancedQuery<T>();
        }

        /// <summary>
        /// Adds each entry as a note property and returns the same object so calls can be chained.
        /// </summary>
        public static PSObject SetProperties(this PSObject source, IDictionary<string, object> values)
        {
            foreach (var (key, value) in values)
            {
                Evmeto.IntegrationModule.Common.Extensions.PsObjectExtensions.AddNoteProperty(source, key, value);
            }

            return source;
        }

        public static void SetTypeInformation(this PSObject source, Type type)
        {
            _ = EnsureThat.Ensure.Any.IsNotNull(source);
            _ = EnsureThat.Ensure.Any.IsNotNull(type);

            // Inserting at index 0 makes this the most specific type name, which PowerShell
            // formatting and type data look up first.
            source.TypeNames.Insert(0, type.FullName);
        }

        public static PSObject ToPsObject(this IDictionary<string, object> values)
        {
            return new PSObject().SetProperties(values);
        }

        /// <summary>
        /// Gets a property value from an object.
        /// </summary>
        /// <typeparam name="T">The type of data that should be returned.</typeparam>
        /// <param name="source">The object to retrieve the property from.</param>
        /// <param name="name">The name of the property.</param>
        /// <param name="propertyValue">The property value, or <see langword="null"/> if the property does not exist.</param>
        /// <returns><see langword="true"/> if the property exists, otherwise <see langword="false"/>.</returns>
        public static bool TryGetProperty<T>(this PSObject source, string name, out T? propertyValue)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A missing property reports false with a default value instead of throwing.
            if (source.Properties[name] is not { } propertyInfo)
            {
                propertyValue = default;
                return false;
            }
            else
            {
                // Convert.ChangeType throws when the stored value cannot be converted to T, so a
                // present but incompatible property does not return false.
                propertyValue = (T?)Convert.ChangeType(propertyInfo.Value, typeof(T));
                return true;
            }
        }
    }
}
