/*
 * Extends activity parameter builders so a data type can be given as a type argument, and so a
 * resource type's sortable properties become the parameter's options. Each helper returns the same
 * builder, so calls can be chained.
 */
using System;
using System.Linq;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal static class ActivityParameterBuilderExtensions
    {
        public static IActivityParameterBuilder WithDataType<T>(this IActivityParameterBuilder source)
        {
            return source.WithDataType(typeof(T));
        }

        public static IActivityParameterBuilder WithPropertyBrowser(this IActivityParameterBuilder source, Type resourceType)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // Only public instance properties whose DiscoveryPropertyAttribute has Sortable set to
            // true qualify. A property with no attribute yields null, which fails the == true test
            // and is skipped.
            var properties = resourceType
                .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(x => x.GetCustomAttribute<DiscoveryPropertyAttribute>()?.Sortable == true);

            foreach (var item in properties)
            {
                // Each qualifying property adds one option named after the property.
                source.WithOption(item.Name);
            }

            return source;
        }

        public static IActivityParameterBuilder WithPropertyBrowser<T>(this IActivityParameterBuilder source)
        {
            return WithPropertyBrowser(source, typeof(T));
        }
    }
}
