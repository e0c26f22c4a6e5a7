using System;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Extensions to the activity output designer class.
    /// </summary>
    public static class ActivityOutputExtensions
    {
        /// <summary>
        /// Sets the output as the correct type for the specified automation field type.
        /// </summary>
        /// <param name="source">The source activity output.</param>
        /// <param name="fieldType">The field type.</param>
        public static IActivityOutput WithFieldType(this IActivityOutput source, FieldType fieldType)
        {
            Ensure.Any.IsNotNull(source);

            // Only the two date field types produce DateTime outputs. Every other field type,
            // including Boolean, is output as a string.
            if (fieldType == FieldType.DateTime || fieldType == FieldType.Date)
            {
                return source.AsDateTime();
            }
            
            return source.AsString();
        }

        /// <summary>
        /// Sets the output to the correct type for the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// The data type.
        /// </typeparam>
        /// <param name="source">The source activity output.</param>
        /// <returns>The activity output instance.</returns>
        public static IActivityOutput WithDataType<T>(this IActivityOutput source)
        {
            return WithDataType(source, typeof(T));
        }

        /// <summary>
        /// Sets the output to the correct type for the specified type.
        /// </summary>
        /// <param name="source">The source activity output.</param>
        /// <param name="dataType">The data type.</param>
        /// <returns>The activity output instance.</returns>
        public static IActivityOutput WithDataType(this IActivityOutput source, Type dataType)
        {
            Ensure.Any.IsNotNull(source);

            // Unwrap nullable types, for example long? becomes long and is then output as a
            // number.
            if (dataType.IsNullable())
            {
                dataType = Nullable.GetUnderlyingType(dataType);
            }

            if (dataType == null)
            {
                return source;
            }

            // Enums are checked before IsNumeric, so an enum output is always a string and never
            // its underlying number.
            if (dataType.IsEnum)
            {
                return source.AsString();
            }

            if (dataType.IsNumeric())
            {
                return source.AsNumber();
            }

            if (dataType == typeof(DateTime) || dataType == typeof(DateTimeOffset))
            {
                return source.AsDateTime();
            }

            // Any type not matched above, bool included, falls back to a string output.
            return source.AsString();
        }
    }
}
