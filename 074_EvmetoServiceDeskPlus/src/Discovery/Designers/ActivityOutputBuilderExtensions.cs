/*
 * Sets an activity output's data type from a resource field type's mapped data type and returns
 * the same builder for chaining.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal static class ActivityOutputBuilderExtensions
    {
        public static IActivityOutputBuilder WithFieldType(this IActivityOutputBuilder builder, ResourceFieldType fieldType)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));

            builder.WithDataType(fieldType.GetDataType());

            return builder;
        }
    }
}
