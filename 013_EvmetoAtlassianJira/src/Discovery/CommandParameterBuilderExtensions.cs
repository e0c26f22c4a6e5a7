/*
 * Shortcuts that turn a command parameter into a hash-table or filter expression, each passing one
 * shared PowerShellFormatProvider to the overload that takes a format provider.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using System;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public static class CommandParameterBuilderExtensions
    {

        /// <summary>
        /// One instance is created once for the class and reused by both methods.
        /// </summary>
        private static readonly IFormatProvider FormatProvider = new PowerShellFormatProvider();

        public static ICommandActivityBuilder ToHashTableExpression(this ICommandParameterBuilder source)
        {
            return source.ToHashTableExpression(FormatProvider);
        }

        public static ICommandActivityBuilder ToFilterExpression(this ICommandParameterBuilder source)
        {
            return source.ToFilterExpression(FormatProvider);
        }
    }
}
