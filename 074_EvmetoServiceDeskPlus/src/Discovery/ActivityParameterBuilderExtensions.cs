/*
 * Extension methods for an activity parameter builder. One turns resource references into
 * selectable options with labels that include the parent's name. The other sets the parameter's
 * data type from a resource field type. Both check the builder and return it for chaining.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery
{
    internal static class ActivityParameterBuilderExtensions
    {
        public static IActivityParameterBuilder WithReferences(this IActivityParameterBuilder builder, IEnumerable<ResourceReference> items, bool mustUsePrimaryKey = false)
        {
            EnsureThat.Ensure.Any.IsNotNull(builder, nameof(builder));
            EnsureThat.Ensure.Any.IsNotNull(items, nameof(items));

            foreach (var item in items)
            {
                var displayName = FormatDisplayName(item);
                // When mustUsePrimaryKey is true, the option value is the reference's Id;
                // otherwise it is the Name. The label is the same either way.
                var value = mustUsePrimaryKey ? item.Id : item.Name;

                builder
                    .WithOption(value)
                    .WithDisplayName(displayName);
            }

            return builder;

            string FormatDisplayName(ResourceReference reference)
            {
                var parentName = reference.Parent?.Name;

                // A reference "High" whose parent is "Priority" is labelled "Priority/High". With
                // no parent, or an empty parent name, only "High" is shown.
                if (!parentName.IsNullOrEmpty())
                {
                    return parentName + "/" + reference.Name;
                }

                return reference.Name;
            }
        }

        public static IActivityParameterBuilder WithFieldType(this IActivityParameterBuilder builder, ResourceFieldType fieldType)
        {
            EnsureThat.Ensure.Any.IsNotNull(builder, nameof(builder));

            builder.WithDataType(fieldType.GetDataType());

            return builder;
        }
    }
}
