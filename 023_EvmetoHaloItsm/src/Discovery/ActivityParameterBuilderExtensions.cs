using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using EnsureThat;
using Evmeto.HaloItsm.Core.Discovery;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    /// <summary>
    /// Extension methods for the <see cref="IActivityParameterBuilder"/>.
    /// </summary>
    /// <remarks>
    /// Extension methods can be helpful in keeping the main framework methods separated
    /// from any implementation specific code.
    /// </remarks>
    public static class ActivityParameterBuilderExtensions
    {
        /// <summary>
        /// Sets the data type to the specified one.
        /// </summary>
        /// <typeparam name="T">The data type.</typeparam>
        /// <param name="builder">The <see cref="IActivityParameterBuilder"/>.</param>
        /// <returns>The supplied <see cref="IActivityParameterBuilder"/>, for chaining.</returns>
        public static IActivityParameterBuilder WithDataType<T>(this IActivityParameterBuilder builder)
        {
            // The null check runs here so a null builder is reported under this parameter's name.
            Ensure.Any.IsNotNull(builder, nameof(builder));

            return builder.WithDataType(typeof(T));
        }

        /// <summary>
        /// Adds a list of allowed values, using the specified list of resource items
        /// as the source.
        /// </summary>
        /// <typeparam name="TResource">The resource type, which must implement <see cref="IReferenceValue"/>.</typeparam>
        /// <param name="source">The instance to extend.</param>
        /// <param name="items">A list of named resources, to be used as the source of the list.</param>
        /// <returns>The supplied <see cref="IActivityParameterBuilder"/>, for chaining.</returns>
        public static IActivityParameterBuilder WithAllowedValues<TResource>(
            this IActivityParameterBuilder source, IEnumerable<TResource> items) where TResource : IReferenceValue
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            Ensure.Any.IsNotNull(items, nameof(items));

            // Only the first item with each ID is kept, then items are ordered by name, so the
            // dropdown reads alphabetically and never holds two options with one value.
            foreach (var item in items.Distinct(x => x.Id).OrderBy(x => x.Name))
            {
                source
                    .WithOption(item.Id)
                    .WithDisplayName(item.Name);
            }

            return source;
        }
        /// <summary>
        /// Adds a list of allowed values to sort on
        /// </summary>
        /// <typeparam name="T">The type whose sortable properties will be presented.</typeparam>
        /// <param name="source">The instance to extend.</param>
        /// <returns>The supplied <see cref="IActivityParameterBuilder"/>, for chaining.</returns>
        public static IActivityParameterBuilder WithSortOptions<T>(
            this IActivityParameterBuilder source)
        {
            // Same as passing typeof(T) to the non-generic overload.
            return source.WithSortOptions(typeof(T));
        }

        /// <summary>
        /// Adds a list of sortable properties which carry a <see cref="JsonPropertyNameAttribute"/>, using the
        /// property name as the value and <see cref="SmartOutputAttribute"/> labels for the display name.
        /// </summary>
        /// <param name="source">The instance to extend.</param>
        /// <param name="outputType">The type whose properties are listed.</param>
        /// <returns>The supplied <see cref="IActivityParameterBuilder"/>, for chaining.</returns>
        public static IActivityParameterBuilder WithSortOptions(
            this IActivityParameterBuilder source,
            Type outputType)
        {
            // Ordering by the CLR property name, not by the label, keeps the options in a fixed
            // order whatever GetProperties returns.
            foreach (var propertyInfo in outputType.GetProperties().OrderBy(x => x.Name))
            {
                var jsonPropertyName = propertyInfo.GetCustomAttribute<JsonPropertyNameAttribute>();
                // Properties without a JSON name cannot be sent as a sort field, so they are
                // skipped.
                if (jsonPropertyName == null) continue;

                var outputAttribute = propertyInfo.GetCustomAttribute<SmartOutputAttribute>();
                if (outputAttribute is null || !outputAttribute.IsOrderable) continue;

                // The option value is the CLR property name; the label shown falls back to that
                // name when empty.
                source
                    .WithOption(propertyInfo.Name)
                    .WithDisplayName(outputAttribute.Label.IfNullOrEmpty(propertyInfo.Name));
            }

            return source;
        }
    }
}
