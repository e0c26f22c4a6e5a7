/*
 * Finishes a command parameter builder in one of three ways: as a hash table expression, as a
 * filter expression, or bound to one named parameter. The first two pass a new
 * PowerShellFormatProvider to the builder.
 */
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    internal static class CommandParameterBuilderExtensions
    {
        public static ICommandActivityBuilder UsingDynamicSmartParameters(this ICommandParameterBuilder source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            return source.ToHashTableExpression(new PowerShellFormatProvider());
        }

        public static ICommandActivityBuilder UsingSmartFilters(this ICommandParameterBuilder source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            return source.ToFilterExpression(new PowerShellFormatProvider());
        }

        public static ICommandActivityBuilder UsingSmartParameter(this ICommandParameterBuilder source, string parameterName)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // An empty name is rejected as well as a null one, before the builder is asked to bind
            // it.
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            return source.ToParameter(parameterName);
        }
    }
}
