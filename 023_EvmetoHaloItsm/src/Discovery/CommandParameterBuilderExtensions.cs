using System;
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    /// <summary>
    /// Extension methods for the <see cref="ICommandParameterBuilder"/>.
    /// </summary>
    /// <remarks>
    /// Extension methods can be helpful in keeping the main framework methods separated
    /// from any implementation specific code.
    /// </remarks>
    internal static class CommandParameterBuilderExtensions
    {
        /// <summary>
        /// Gets an IFormatProvider to use for all PS expressions.
        /// </summary>
        /// <remarks>
        /// This is crucial to ensure that decimal places are represented
        /// correctly in the form, in globalization settings which use a comma
        /// as the decimal separator.
        /// </remarks>
        private static readonly IFormatProvider DefaultFormatProvider = new PowerShellFormatProvider();

        /// <summary>
        /// Sets the parameter value to a PowerShell filter expression.
        /// </summary>
        /// <param name="source">The instance to extend.</param>
        /// <returns>The supplied <see cref="ICommandActivityBuilder"/>, for chaining.</returns>
        public static ICommandActivityBuilder ToFilterExpression(
            this ICommandParameterBuilder source)
        {
            // Every filter expression uses the shared provider, so a decimal like 1.5 never
            // becomes "1,5" in locales that use a comma.
            return Ensure.Any
                .IsNotNull(source, nameof(source))
                .ToFilterExpression(DefaultFormatProvider);
        }

        /// <summary>
        /// Sets the parameter value to a PowerShell hashtable expression.
        /// </summary>
        /// <param name="source">The instance to extend.</param>
        /// <returns>The supplied <see cref="ICommandActivityBuilder"/>, for chaining.</returns>
        public static ICommandActivityBuilder ToHashTableExpression(this ICommandParameterBuilder source)
        {
            // Uses the same provider as filters, so numbers in hashtables format alike in any
            // locale.
            return Ensure.Any
                .IsNotNull(source, nameof(source))
                .ToHashTableExpression(DefaultFormatProvider);
        }
    }
}
