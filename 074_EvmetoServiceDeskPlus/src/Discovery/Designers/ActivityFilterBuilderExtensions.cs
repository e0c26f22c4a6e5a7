/*
 * Extension methods that fill an activity filter builder from ServiceDesk model data. One adds a
 * selectable option for each resource reference, and the other sets the filter's data type and
 * allowed operators from a resource field type. Both check the builder, change it in place and
 * return the same instance, so the calls can be chained.
 */
using System.Collections.Generic;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal static class ActivityFilterBuilderExtensions
    {
        public static IActivityFilterBuilder WithReferences(this IActivityFilterBuilder builder, ReferenceInfo referenceInfo, IEnumerable<ResourceReference> items)
        {
            // Builds the label shown for an option by joining the parent's name and the reference
            // name with a slash. When there is no parent, or its name is null or empty, the bare
            // name is used; for example, parent "Hardware" and name "Laptop" give
            // "Hardware/Laptop".
            static string FormatDisplayName(ResourceReference reference)
            {
                var id = reference.Parent?.Name;

                return id.IsNullOrEmpty()
                    ? reference.Name
                    : $"{id}/{reference.Name}";
            }

            Ensure.Any.IsNotNull(builder, nameof(builder));
            Ensure.Any.IsNotNull(items, nameof(items));

            foreach (var item in items)
            {
                var displayName = FormatDisplayName(item);
                // The stored option value is the primary key when the reference requires it, and
                // the name otherwise; the display name is the same in both cases.
                var value = referenceInfo.MustUsePrimaryKey
                    ? item.Id
                    : item.Name;

                builder.WithOption(value)
                    .WithDisplayName(displayName);
            }

            return builder;
        }

        public static IActivityFilterBuilder WithFieldType(this IActivityFilterBuilder builder, ResourceFieldType fieldType)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            // Reference fields are filtered as plain strings instead of through the field type's
            // mapped data type, but the operators still come from the original field type.
            var dataType = fieldType == ResourceFieldType.Reference
                ? typeof(string)
                : fieldType.GetDataType();

            builder.WithDataType(dataType);

            var operators = ResourceFieldTypeEx.GetFilterOperators(fieldType);

            return builder.WithOperators(operators);
        }
    }
}
