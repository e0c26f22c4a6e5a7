/*
 * Holds one transition with its id and name. Its Fields object maps each field key to a field
 * description, and GetFields turns each entry into a Field whose FieldMeta is deserialized from
 * that entry. Fields must be non-null before that call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class Transition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public JObject Fields { get; set; }

        public List<Field> GetFields()
        {
            var fields = new List<Field>();

            foreach (var keyValuePair in Fields)
            {
                var field = new Field()
                {
                    Key = keyValuePair.Key,
                    FieldMeta = JsonConvert.DeserializeObject<FieldMeta>(keyValuePair.Value.ToString())
                };

                fields.Add(field);
            }

            return fields;
        }
    }
}
