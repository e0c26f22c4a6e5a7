using System;
using Evmeto.Common.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IActivityInput
    /// </summary>
    public static class ActivityInputExtensions
    {
        /// <summary>
        /// Specify a type-based browser for this parameter, based on the parameter type.
        /// </summary>
        /// <param name="source">Activity input.</param>
        /// <param name="dataType">CLR type to design this input for.</param>
        /// <returns>The activity input, to enable fluent extension method invocation.</returns>
        public static IActivityInput WithTypeBrowser(this IActivityInput source, Type dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The list browser is applied but not returned, and the method carries on to the bool
            // and DateTime checks.
            if (dataType.IsEnum)
            {
                source.WithListBrowser(EnumHelper.GetEnumDescriptions(dataType));
            }

            if (dataType == typeof(bool))
            {
                return source.WithBooleanBrowser();
            }

            if (dataType == typeof(DateTime))
            {
                return source.WithDateTimeBrowser();
            }

            return source;
        }
    }
}
