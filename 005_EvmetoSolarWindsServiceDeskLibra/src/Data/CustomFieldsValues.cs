/*
 * Holds custom field values as name, value and optional field id entries. CustomFieldsValues
 * collects them in a list under custom_fields_value. CustomFieldValue can only be built through
 * its Create overloads because its constructor is private: one overload takes a name and a value
 * directly, the other reads them from a response dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.SolarWinds.ServiceDesk.Library.Extensions;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class CustomFieldsValues
    {
        public List<CustomFieldValue> custom_fields_value { get; } = new List<CustomFieldValue>();

        public void Add(CustomFieldValue value)
        {
            custom_fields_value.Add(value);
        }
    }

    public class CustomFieldValue
    {
        public string name { get; set; }
        public object value { get; set; }
        public long? custom_field_id { get; set; }

        private CustomFieldValue()
        {
        }

        public static IList<CustomFieldValue> Convert(object customFieldValues)
        {
            // Each item is cast straight to Dictionary<string, object>, so an item of any other
            // type throws InvalidCastException, and a null item reaches Create and throws
            // ArgumentNullException.
            if (customFieldValues is RestSharp.JsonArray array)
            {
                return array.Select(item => Create((Dictionary<string, object>)item)).ToList();
            }

            return new List<CustomFieldValue>();
        }

        public static CustomFieldValue Create(string name, object value)
        {
            return new CustomFieldValue()
            {
                name = name,
                value = value
            };
        }

        public static CustomFieldValue Create(Dictionary<string, object> customFieldValue)
        {
            if (customFieldValue == null)
            {
                throw new System.ArgumentNullException(nameof(customFieldValue));
            }

            var result = new CustomFieldValue();

            if (customFieldValue.TryGetStringValue("name", out var name))
            {
                // An empty name is stored as null, so callers see one "absent" state.
                result.name = string.IsNullOrEmpty(name) ? null : name;
            }

            if (customFieldValue.TryGetValue("value", out var value))
            {
                result.value = value;
            }

            if (customFieldValue.TryGetLongValue("custom_field_id", out var fieldId))
            {
                result.custom_field_id = fieldId;
            }

            // When a "user" object with a string name is present, that name replaces whatever
            // "value" held: {value: 5, user: {name: "ops"}} gives value "ops", and an empty user
            // name gives null.
            if (customFieldValue.TryGetDictionaryValue("user", out var userDictionary)
                && userDictionary.TryGetStringValue("name", out var user))
            {
                result.value = string.IsNullOrEmpty(user) ? null : user;
            }

            return result;
        }
    }
}
