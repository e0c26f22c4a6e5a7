/*
 * Fluent helpers that bind a command parameter to a named smart parameter, a constant, a dynamic
 * hashtable or a filter expression.
 */
using System;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Discovery.Internal
{
    public static class CommandParameterBuilderEx
    {
        public static ICommandActivityBuilder UsingSmartParameter(this ICommandParameterBuilder source, string parameterName)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // A null or empty parameter name is rejected before binding.
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            return source.ToParameter(parameterName);
        }

        public static ICommandActivityBuilder UsingConstant(this ICommandParameterBuilder source, object value)
        {
            Ensure.Any.IsNotNull(source, nameof(source));
            // Null constants are rejected, so every constant passed, such as Form.Name, must be
            // non-null.
            Ensure.Any.IsNotNull(value, nameof(value));

            return source.ToConstantValue(value);
        }

        public static ICommandActivityBuilder UsingDynamicSmartParameters(this ICommandParameterBuilder source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            // Both expression helpers format their output with PowerShellFormatProvider, so the
            // result is PowerShell syntax.
            return source.ToHashTableExpression(new PowerShellFormatProvider());
        }

        public static ICommandActivityBuilder UsingSmartFilters(this ICommandParameterBuilder source)
        {
            Ensure.Any.IsNotNull(source, nameof(source));

            return source.ToFilterExpression(new PowerShellFormatProvider());
        }
    }
}
