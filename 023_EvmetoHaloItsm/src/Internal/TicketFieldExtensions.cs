using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Adds ticket field extension methods.
    /// </summary>
    public static class TicketFieldExtensions
    {
        /// <summary>
        /// Maps a ticket field id to the request property that carries it; filled once by the
        /// static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<int, System.Reflection.PropertyInfo> PropertyMap
            = new Dictionary<int, System.Reflection.PropertyInfo>();

        static TicketFieldExtensions()
        {
            // Only properties with both a JSON name and a ticket field id are mapped, so fields
            // the API cannot receive get no input name.
            foreach (System.Reflection.PropertyInfo prop in typeof(CreateOrUpdateTicketRequest).GetProperties())
            {
                if (prop.GetCustomAttribute<JsonPropertyNameAttribute>() is null)
                {
                    continue;
                }

                if (prop.GetCustomAttribute<TicketFieldAttribute>() is not { } ticketFieldAttribute)
                {
                    continue;
                }

                // If two properties share an id, the one enumerated last wins.
                PropertyMap[ticketFieldAttribute.Id] = prop;
            }
        }

        /// <summary>
        /// Indicates whether a ticket field has a mapping to a property in the Halo API.
        /// </summary>
        /// <param name="source">The ticket field to check.</param>
        /// <returns><see langword="true"/> if the property exists, otherwise <see langword="false"/>.</returns>
        public static bool HasInputName(this TicketField source)
        {
            return PropertyMap.ContainsKey(source.Id);
        }

        /// <summary>
        /// Attempts to get the name of the input property used by the Halo API
        /// to identify a ticket field.
        /// </summary>
        /// <remarks>
        /// Use <see cref="HasInputName(TicketField)"/> to check whether the input
        /// name exists before using this method.
        /// </remarks>
        /// <param name="source">The ticket field.</param>
        /// <param name="result">The resulting input name.</param>
        /// <returns><see langword="true"/> if the input name exists, otherwise <see langword="false"/>.</returns>
        public static bool TryGetInputName(this TicketField source, [NotNullWhen(true)] out string? result)
        {
            if (PropertyMap.TryGetValue(source.Id, out var prop))
            {
                result = prop.Name;
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Gets the PowerShell .NET datatype that should map to this ticket field.
        /// </summary>
        public static Type GetParameterType(this TicketField source)
        {
            // Fields with no request property fall back to the type derived from the field type.
            if (!PropertyMap.TryGetValue(source.Id, out var info))
            {
                return source.FieldType.GetDataType();
            }

            var propertyType = info.PropertyType;

            // Reference properties accept any value, so the parameter is typed as object.
            if (typeof(ResourceBase) == propertyType)
            {
                // Allow any type
                return typeof(object);
            }

            // Remove nullability for parameters
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            // Map DateTimeOffset fields to DateTime
            if (typeof(DateTimeOffset) == propertyType)
            {
                // DateTime is offered here, so a DateTimeOffset property is never exposed directly
                // as a parameter type.
                return typeof(DateTime);
            }

            return propertyType;
        }

        /// <summary>
        /// Gets the name that should be used for a ticket field input property.
        /// </summary>
        /// <param name="source">The ticket field to check.</param>
        /// <returns>The input name.</returns>
        public static string GetInputName(this TicketField source)
        {
            // Custom fields use their own name and never need a request property mapping.
            if (source.IsCustom)
            {
                return source.Name;
            }

            if (!TryGetInputName(source, out var result))
            {
                // A standard field with no mapped request property cannot be sent, so discovery
                // fails instead of producing an unnamed input.
                throw new DiscoveryException($"Could not resolve input name for ticket field '{source.Name}'.");
            }

            return result;
        }
    }
}
