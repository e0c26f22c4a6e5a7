/*
 * Declares an activity's outputs from a type. Each public property marked with
 * OutputPropertyAttribute becomes an output with a display name, data type and description, and
 * the generic overload just forwards typeof(T).
 */
using EnsureThat;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Reflection;

namespace Evmeto.Atlassian.Jira.Discovery
{
    internal static class DesignContextExtensions
    {
        public static IDesignContext AddSmartOutputType(this IDesignContext source, Type outputType)
        {
            foreach (var prop in outputType.GetProperties())
            {
                var attrib = prop.GetCustomAttribute<OutputPropertyAttribute>();
                if (attrib != null)
                {
                    // Unwraps Nullable<T>, so a property of type int? is declared with data type
                    // int, while non-nullable types pass through unchanged.
                    var propType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                    // The output is keyed by the property name, which also stands in for an empty
                    // label. A null description becomes an empty string.
                    source.AddOutput(prop.Name)
                        .WithDisplayName(attrib.Label.IfNullOrEmpty(prop.Name))
                        .WithDataType(propType)
                        .WithDescription(attrib.Description ?? string.Empty);
                }
            }

            return source;
        }

        public static IDesignContext AddSmartOutputType<T>(this IDesignContext source)
        {
            return source.AddSmartOutputType(typeof(T));
        }
    }
}
