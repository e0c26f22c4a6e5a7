/*
 * Describes an issue type inside create metadata, whose Fields object maps field keys to field
 * descriptions. GetFields converts each entry into a Field whose FieldMeta is deserialized from
 * that entry's JSON text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class IssueType
    {
        public string Self { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public string IconUrl { get; set; }
        public string Name { get; set; }
        public bool Subtask { get; set; }
        public string Expand { get; set; }
        public JObject Fields { get; set; }

        /// <summary>
        /// Fields must be non-null. Entries come out in the JSON object's order, and JSON
        /// properties that FieldMeta does not declare are not kept.
        /// </summary>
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
