/*
 * Holds edit metadata whose Fields object maps each field key to a field description. GetFields
 * turns each entry into a Field by writing the entry's JSON value back to text and deserializing
 * it as FieldMeta. Fields must be non-null before that call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class EditMeta
    {
        public JObject Fields {get; set; }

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
