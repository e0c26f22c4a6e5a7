/*
 * Reads a type's public properties by reflection and pairs each one with its Input, Output and
 * Filter attributes, checking and completing them on the way. A name is required on every
 * attribute found; a missing Id falls back to the property's JsonProperty name, and a missing Type
 * falls back to the getter's return type with Nullable unwrapped. The GetInputs, GetOutputs and
 * GetFilters helpers build on GetProperties. Because all three attributes of every property are
 * checked, one bad attribute anywhere on the type makes each of these calls throw
 * ZendeskException.
 */
using Evmeto.Zendesk.Library.Attributes;
using Evmeto.Zendesk.Library.Exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Helpers
{
    /// <summary>
    /// Holds one reflected property together with its attribute instances; each attribute member is
    /// null when the property does not carry that attribute.
    /// </summary>
    public class ZendeskPropertyInfo
    {
        public PropertyInfo Property { get; set; }

        public InputAttribute Input { get; set; }

        public OutputAttribute Output { get; set; }

        public FilterAttribute Filter { get; set; }

        /// <summary>
        /// Each call reflects over the type again and nothing is cached; ToList forces every
        /// property to be processed, so validation errors surface here.
        /// </summary>
        public static IList<InputAttribute> GetInputs<T>() => GetInputs(typeof(T));
        public static IList<InputAttribute> GetInputs(Type type) => GetProperties(type).Where(p => p.Input != null).Select(p => p.Input).ToList();
        public static IList<OutputAttribute> GetOutputs<T>() => GetOutputs(typeof(T));
        public static IList<OutputAttribute> GetOutputs(Type type) => GetProperties(type).Where(p => p.Output != null).Select(p => p.Output).ToList();
        public static IList<FilterAttribute> GetFilters<T>() => GetFilters(typeof(T));
        public static IList<FilterAttribute> GetFilters(Type type) => GetProperties(type).Where(p => p.Filter != null).Select(p => p.Filter).ToList();
        public static IEnumerable<ZendeskPropertyInfo> GetProperties<T>() => GetProperties(typeof(T));
        /// <summary>
        /// Returns a lazy Select, so CreatePropertyInfo and its exceptions run only when the result
        /// is enumerated, and again on each enumeration.
        /// </summary>
        public static IEnumerable<ZendeskPropertyInfo> GetProperties(Type type) => type.GetProperties().Select(CreatePropertyInfo);

        /// <summary>
        /// FirstOrDefault picks the single attribute of each kind, since none of the attribute
        /// types allows multiple use; inherited attributes are included because the inherit
        /// argument is true.
        /// </summary>
        private static ZendeskPropertyInfo CreatePropertyInfo(PropertyInfo propertyInfo)
        {
            InputAttribute input = propertyInfo.GetCustomAttributes(typeof(InputAttribute), true).FirstOrDefault() as InputAttribute;
            OutputAttribute output = propertyInfo.GetCustomAttributes(typeof(OutputAttribute), true).FirstOrDefault() as OutputAttribute;
            FilterAttribute filter = propertyInfo.GetCustomAttributes(typeof(FilterAttribute), true).FirstOrDefault() as FilterAttribute;
            JsonPropertyAttribute jsonProperty = propertyInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), true).FirstOrDefault() as JsonPropertyAttribute;

            if (input != null)
            {
                // GetName returns the name unchanged but throws ZendeskException if it is null or
                // empty, so this line acts as the required-name check.
                input.Name = GetName(propertyInfo, input);
                // An explicit Id wins over the JSON name; for Ticket.Type the filter keeps
                // "ticket_type" while the input, having no Id of its own, gets "type" from
                // JsonProperty.
                input.Id = input.Id ?? GetId(propertyInfo, jsonProperty);
                // An explicit Type wins, which is how Ticket.Comment's input is reported as string
                // rather than as the Comment class.
                input.Type = input.Type ?? GetType(propertyInfo);
            }

            if (output != null)
            {
                output.Name = GetName(propertyInfo, output);
                output.Id = output.Id ?? GetId(propertyInfo, jsonProperty);
                output.Type = output.Type ?? GetType(propertyInfo);
            }

            if (filter != null)
            {
                filter.Name = GetName(propertyInfo, filter);
                filter.Id = filter.Id ?? GetId(propertyInfo, jsonProperty);
                filter.Type = filter.Type ?? GetType(propertyInfo);
            }

            return new ZendeskPropertyInfo
            {
                Property = propertyInfo,
                Input = input,
                Output = output,
                Filter = filter
            };
        }
        
        /// <summary>
        /// Throws when the property has no JsonProperty or its name is empty, so an attribute
        /// without its own Id needs a JsonProperty on the same property.
        /// </summary>
        private static string GetId(PropertyInfo property, JsonPropertyAttribute jsonProperty)
        {
            if (string.IsNullOrEmpty(jsonProperty?.PropertyName))
            {
                throw new ZendeskException($"Id not specified for property {property.Name}.");
            }
            
           return jsonProperty.PropertyName;
        }

        /// <summary>
        /// The three GetName overloads make the same emptiness check and differ only in the
        /// attribute type and the exception message.
        /// </summary>
        private static string GetName(PropertyInfo property, InputAttribute input)
        {
            if (string.IsNullOrEmpty(input.Name))
            {
                throw new ZendeskException($"Input name not specified for property {property.Name}.");
            }

            return input.Name;
        }

        private static string GetName(PropertyInfo property, OutputAttribute output)
        {
            if (string.IsNullOrEmpty(output.Name))
            {
                throw new ZendeskException($"Output name not specified for property {property.Name}.");
            }

            return output.Name;
        }

        private static string GetName(PropertyInfo property, FilterAttribute filter)
        {
            if (string.IsNullOrEmpty(filter.Name))
            {
                throw new ZendeskException($"Filter name not specified for property {property.Name}.");
            }

            return filter.Name;
        }

        /// <summary>
        /// Unwraps Nullable so the caller sees the value type: long? becomes long and
        /// DateTimeOffset? becomes DateTimeOffset, while arrays such as long[] and reference types
        /// stay as they are.
        /// </summary>
        private static Type GetType(PropertyInfo propertyInfo)
        {
            Type returnType = propertyInfo.GetMethod.ReturnType;
            return Nullable.GetUnderlyingType(returnType) ?? returnType;
        }
    }
}
