/*
 * Fluent helpers for ICommandActivityBuilder: a conditional step, a bulk same-name parameter
 * mapping and a fixed set of paging and sorting names. Each returns the builder it was given, so
 * calls can chain.
 */
using System;
using Ensure = EnsureThat.Ensure;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal static class CommandActivityBuilderExtensions
    {
        /// <summary>
        /// The condition runs once, at call time; when it is false the builder comes back
        /// untouched. Neither delegate is null-checked here.
        /// </summary>
        public static ICommandActivityBuilder When(
            this ICommandActivityBuilder builder,
            Func<bool> condition,
            Action<ICommandActivityBuilder> action)
        {
            if (condition())
            {
                action(builder);
            }

            return builder;
        }

        /// <summary>
        /// Maps every listed name to a parameter of the same name. For example ("Limit", "Offset")
        /// sets Limit from Limit and Offset from Offset. An empty list changes nothing, and the
        /// builder is checked for null but items is not.
        /// </summary>
        public static ICommandActivityBuilder PassThruParameter(
            this ICommandActivityBuilder builder,
            params string[] items)
        {
            Ensure.Any.IsNotNull(builder, nameof(builder));
            foreach (string item in items)
            {
                builder.SetParameter(item).ToParameter(item);
            }
            return builder;
        }

        public static ICommandActivityBuilder PassThruBatchParameters(
            this ICommandActivityBuilder builder)
        {
            // Always the same four names, passed in the order Ascending, Limit, Offset, OrderBy.
            return builder.PassThruParameter("Ascending", "Limit", "Offset", "OrderBy");
        }
    }
}
