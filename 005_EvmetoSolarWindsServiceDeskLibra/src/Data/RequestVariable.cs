/*
 * Reads request variables, as name and value pairs, from a JsonArray of dictionaries in a
 * response. Convert passes each item to Create, which reads "name" and "value" and lets a nested
 * user's name override the value.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.SolarWinds.ServiceDesk.Library.Extensions;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class RequestVariable
    {
        public static IList<RequestVariable> Convert(object requestVariables)
        {
            if (requestVariables is RestSharp.JsonArray array)
            {
                // Items are cast directly, so a non-dictionary item throws InvalidCastException
                // and a null one makes Create throw ArgumentNullException.
                return array.Select(item => Create((Dictionary<string, object>)item)).ToList();
            }

            return new List<RequestVariable>();
        }

        public static RequestVariable Create(Dictionary<string, object> requestVariable)
        {
            if (requestVariable == null)
            {
                throw new System.ArgumentNullException(nameof(requestVariable));
            }

            var result = new RequestVariable();

            if (requestVariable.TryGetStringValue("name", out var name))
            {
                result.Name = string.IsNullOrEmpty(name) ? null : name;
            }

            if (requestVariable.TryGetValue("value", out var value))
            {
                result.Value = value;
            }

            // For a variable with a nested user, the user's name replaces the raw value, and an
            // empty name gives null.
            if (requestVariable.TryGetDictionaryValue("user", out var userDictionary)
                && userDictionary.TryGetStringValue("name", out var user))
            {
                result.Value = string.IsNullOrEmpty(user) ? null : user;
            }

            return result;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }
}
