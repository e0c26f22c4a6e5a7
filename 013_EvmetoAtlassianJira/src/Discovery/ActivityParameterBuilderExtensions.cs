using EnsureThat;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public static class ActivityParameterBuilderExtensions
    {
        public static IActivityParameterBuilder WithDataType<T>(this IActivityParameterBuilder builder)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            return builder.WithDataType(typeof(T));
        }

        /// <summary>
        /// Sets the named resources using the keys as the value and the name as the display name
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="items">The items.</param>
        /// <returns>The input.</returns>
        public static IActivityParameterBuilder WithNamedResources(this IActivityParameterBuilder builder, IEnumerable<JiraProject> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // The project key is stored and the name only shown; ordering follows the name, not
            // the key.
            foreach (var item in items.OrderBy(x => x.Name))
            {
                builder.WithOption(item.Key).WithDisplayName(item.Name);
            }

            return builder;
        }

        /// <summary>
        /// Applies options to the activity input.
        /// </summary>
        /// <param name="builder">The source</param>
        /// <param name="items">The allowed values</param>
        public static IActivityParameterBuilder WithAllowedValues(this IActivityParameterBuilder builder, IEnumerable<AllowedValue> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Values are ordered by name, and each adds its children through WithAllowedValue.
            foreach (var item in items.OrderBy(x => x.Name))
            {
                builder.WithAllowedValue(item);
            }

            return builder;
        }

        /// <summary>
        /// Applies options to the activity input.
        /// </summary>
        /// <param name="builder">The source</param>
        /// <param name="items">The users</param>
        public static IActivityParameterBuilder WithAllowedValues(this IActivityParameterBuilder builder, IEnumerable<AtlassianUser> items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Users are stored by account id and shown by display name.
            foreach (var item in items.OrderBy(x => x.DisplayName))
            {
                builder.WithOption(item.AccountId).WithDisplayName(item.DisplayName);
            }

            return builder;
        }

        public static IActivityParameterBuilder WithAllowedValue(this IActivityParameterBuilder builder, AllowedValue item)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Name falls back to Value when null or empty. Example: Name "", Value "High" gives
            // option "High".
            string value = item.Name.IfNullOrEmpty(item.Value); 
            builder.WithOption(value);

            foreach (var child in item.Children)
            {
                // Children combine with the parent Value, never its Name: parent Value "High",
                // child "Low" gives "High - Low".
                builder.WithOption($"{item.Value} - {child.Value}");
            }

            return builder;
        }
    }
}
