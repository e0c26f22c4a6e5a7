using System;
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IActivityOutput
    /// </summary>
    public static class ActivityOutputExtensions
    {
        /// <summary>
        /// Specify a type-based (i.e. typeof(string)) or explicit (i.e. OutputDataType.String) data type on the output.
        /// </summary>
        /// <param name="source">Activity output.</param>
        /// <param name="type">CLR type.</param>
        /// <returns>The activity output, to enable fluent extension method invocation.</returns>
        public static IActivityOutput WithDataType(this IActivityOutput source, Type type)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // DateTime is checked before IsNumeric, so a DateTime is always marked as a date.
            if (type == typeof(DateTime))
            {
                return source.AsDateTime();
            }

            if (type.IsNumeric())
            {
                return source.AsNumber();
            }

            // Any other type keeps the output's default data type.
            return source;
        }
    }
}
