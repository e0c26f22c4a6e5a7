/*
 * Copies a loose name-to-value dictionary onto a CreateOrUpdateTicketRequest. The static
 * constructor indexes the request's JSON-mapped properties once. SetValues then sends each entry
 * either to one of those properties or, when its key names a custom field of the ticket type, to a
 * new CustomField entry. GetFieldValue picks a conversion from the ticket field's FieldType and
 * LookupType, building resource references or static option IDs through the helpers. Everything
 * else goes to ValueConverter, and any failure is re-thrown as a DiscoveryException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Adds required HaloPSA business logic for transposing field values in a dictionary to a
    /// <see cref="CreateOrUpdateTicketRequest"/> object instance.
    /// </summary>
    public static class CreateOrUpdateTicketRequestExtensions
    {
        private static readonly ValueConverter ValueConverter;
        /// <summary>
        /// Keyed by the CLR property name, not the JSON name, with the default case-sensitive
        /// string comparer, so a dictionary key must match the property name exactly.
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> PropertiesByName;

        static CreateOrUpdateTicketRequestExtensions()
        {
            ValueConverter = new ValueConverter();
            PropertiesByName = new Dictionary<string, PropertyInfo>();

            foreach (var propertyInfo in typeof(CreateOrUpdateTicketRequest).GetProperties())
            {
                // Properties without a JsonPropertyName attribute are left out, so keys naming
                // them are treated like unknown keys and fall through to the custom-field lookup.
                var jsonPropertyNameAttribute = propertyInfo.GetCustomAttribute<JsonPropertyNameAttribute>();
                if (jsonPropertyNameAttribute != null)
                {
                    PropertiesByName[propertyInfo.Name] = propertyInfo;
                }
            }
        }

        /// <summary>
        /// Transposes the given <paramref name="values"/> dictionary to <paramref name="source"/>, using
        /// metadata from <paramref name="ticketType"/> to correctly transform values to the appropriate HaloPSA
        /// property.
        /// </summary>
        public static void SetValues(this CreateOrUpdateTicketRequest source, TicketType ticketType, IDictionary<string, object> values)
        {
            // Both lookups are lazy: this one is built only when a matched property carries a
            // TicketField ID. Grouping by ID and taking the first entry keeps ToDictionary from
            // throwing when the ticket type lists the same ID twice.
            var ticketFields = new Lazy<IDictionary<int, TicketField>>(
                () => ticketType.Fields.GroupBy(x => x.Id)
                    .ToDictionary(x => x.Key, x => x.First()));

            // Only custom fields can be reached by name, names match case-sensitively, and the
            // first field of a duplicated name wins; this lookup is built only when some key is
            // not a known property.
            var ticketFieldsByName = new Lazy<IDictionary<string, TicketField>>(
                () => ticketType.Fields.Where(x => x.IsCustom)
                    .GroupBy(x => x.Name)
                    .ToDictionary(x => x.Key, x => x.First()));

            // Keys that match neither a property nor a custom field name are skipped without
            // error.
            foreach (var (key, value) in values)
            {
                if (PropertiesByName.TryGetValue(key, out var propertyInfo))
                {
                    // A TicketField attribute links the property to a ticket field ID. When that
                    // field exists on this ticket type, its FieldType drives the conversion;
                    // otherwise the value is converted straight to the property type.
                    var id = propertyInfo.GetCustomAttribute<TicketFieldAttribute>()?.Id;
                    if (id != null &&
                        ticketFields.Value.TryGetValue(id.Value, out var referencedTicketField))
                    {
                        propertyInfo.SetValue(source, GetFieldValue(referencedTicketField, propertyInfo.PropertyType, value));
                    }
                    else
                    {
                        propertyInfo.SetValue(source, ValueConverter.Convert(value, propertyInfo.PropertyType));
                    }
                }
                else if (ticketFieldsByName.Value.TryGetValue(key, out var ticketField))
                {
                    // Each matching key appends an entry to CustomFields; entries already in the
                    // list are left in place.
                    source.CustomFields.Add(GetCustomFieldValue(ticketField, value));
                }
            }
        }

        private static CustomField GetCustomFieldValue(TicketField ticketField, object value)
        {
            // Custom field values are requested with a string hint, so Site and User fields never
            // match their ResourceBase branches and end in ValueConverter conversion to string.
            // Static, DateTime, Duration and YesNo fields still get their typed values.
            return new CustomField(ticketField.Id, GetFieldValue(ticketField, typeof(string), value));
        }

        private static ResourceBase[] CreateReferenceArray(object value)
        {
            // The int case comes first because int collections are not IEnumerable<object>, since
            // covariance does not cover value types. A string is not IEnumerable<object> either,
            // so it becomes a one-element array. Example: new object[] { 4, "7" } gives references
            // to 4 and 7.
            return value switch
            {
                IEnumerable<int> intEnumerable => intEnumerable.Select(x => new ResourceBase(x))
                                                                           .ToArray(),
                IEnumerable<object> objEnumerable => objEnumerable.Select(CreateReference)
                                                                  .ToArray(),
                _ => new[] { CreateReference(value) }
            };
        }

        private static ResourceBase CreateReference(object value)
        {
            // Accepts an int, a numeric string, an existing ResourceBase, or a PSObject whose ID
            // property reads as an int. Anything else, including null or a string such as "abc",
            // reaches the FormatException below.
            switch (value)
            {
                case int integer:
                    return new ResourceBase(integer);
                case string str:
                    if (int.TryParse(str, out var result))
                    {
                        return new ResourceBase(result);
                    }

                    break;
                case ResourceBase resourceBase:
                    return resourceBase;
                case PSObject psObject:
                    if (psObject.TryGetProperty<int>("ID", out var id))
                    {
                        return new ResourceBase(id);
                    }
                    break;
            }

            throw new FormatException($"The value '{value}' does not contain a resource ID.");
        }

        private static object GetFieldValue(TicketField ticketField, System.Type hint, object value)
        {
            // Any failure, including FormatException from the helpers, is rewrapped below so the
            // caller sees the field's label rather than only the raw conversion error.
            try
            {
                // Handle some of the known field types that require special treatment
                switch (ticketField.FieldType)
                {
                    case FieldType.Site:
                        // The hint, which is the target property type, chooses between one
                        // reference and an array of references; any other hint falls through to
                        // the generic conversion.
                        if (typeof(ResourceBase) == hint)
                        {
                            return CreateReference(value);
                        }

                        if (typeof(ResourceBase[]) == hint)
                        {
                            return CreateReferenceArray(value);
                        }

                        break;
                    case FieldType.User:
                        if (typeof(ResourceBase) == hint)
                        {
                            return CreateReference(value);
                        }

                        if (typeof(ResourceBase[]) == hint)
                        {
                            return CreateReferenceArray(value);
                        }

                        break;
                    // Text fields get no special handling and use the generic conversion to the
                    // hint type.
                    case FieldType.Text:         
                        break;
                    case FieldType.Static:
                        // Static lookups resolve option IDs, while table lookups expect a record
                        // ID; any other lookup type falls through to the generic conversion.
                        if (ticketField.LookupType == LookupType.Static)
                        {
                            return GetStaticSingleSelectionValue(ticketField, value);
                        }

                        if (ticketField.LookupType == LookupType.Table)
                        {
                            return CreateReference(value);
                        }

                        break;
                    case FieldType.StaticMultiSelect:
                        if (ticketField.LookupType == LookupType.Static)
                        {
                            return GetStaticMultipleSelectionValue(ticketField, value);
                        }

                        if (ticketField.LookupType == LookupType.Table)
                        {
                            return CreateReferenceArray(value);
                        }

                        break;
                    // These three field types ignore the hint and always produce the same CLR
                    // type, whatever the target property type is.
                    case FieldType.DateTime:
                        return ValueConverter.Convert<DateTimeOffset>(value);
                    case FieldType.Duration:
                        return ValueConverter.Convert<TimeSpan>(value);
                    case FieldType.YesNo:
                        return ValueConverter.Convert<bool>(value);
                }

                // Reached for Text, for Site and User with a non-reference hint, for static types
                // with an unmatched lookup type, and for any FieldType not listed.
                return ValueConverter.Convert(value, hint);
            }
            catch (Exception e)
            {
                // Only the inner exception's message is kept; the original exception is not
                // attached as InnerException.
                throw new DiscoveryException($"Could not assign a value to the '{ticketField.Label.ToCamelCase()}' field. {e.Message}");
            }
        }

        private static int[] GetStaticMultipleSelectionValue(TicketField ticketField, object value)
        {
            // Example: int[] { 1, 2 } is copied into a new array, and new object[] { "3", "High" }
            // gives 3 plus whatever GetValueId returns for "High". A single value becomes a
            // one-element array.
            return value switch
            {
                IEnumerable<int> intEnumerable => intEnumerable.ToArray(),
                IEnumerable<object> objEnumerable => objEnumerable.Select(x => GetStaticSingleSelectionValue(ticketField, x))
                                                                  .ToArray(),
                _ => new[] { GetStaticSingleSelectionValue(ticketField, value) }
            };
        }

        private static int GetStaticSingleSelectionValue(TicketField ticketField, object value)
        {
            // Numeric strings are taken as option IDs before any name lookup, so an option whose
            // label is itself a number cannot be chosen by label here.
            switch (value)
            {
                case int integer:
                    return integer;
                case string str:
                    if (int.TryParse(str, out var result))
                    {
                        return result;
                    }
                    else
                    {
                        return ticketField.GetValueId(str);
                    }
            }

            // Values that are neither int nor string, such as null or a long, end here.
            throw new FormatException($"The value '{value}' is not a valid option.");
        }
    }
}
