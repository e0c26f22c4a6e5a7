/*
 * Turns the JSON list of an issue's transitions into published Orchestrator records. Each entry
 * under "transitions" becomes a Transition whose Fields holds that transition's field names as
 * JSON text. The sequence goes through filtering and range publishing, and a Count output follows.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetTransitionPublisher : IActivityPublisher
    {
        private readonly JObject _response;

        public GetTransitionPublisher(JObject response)
        {
            _response = response;
        }

        public void Publish(IActivityResponse response)
        {
            // The Select is deferred, so each Transition, including its GetFields call, is built
            // only when PublishRange enumerates the sequence.
            var transitions = _response["transitions"].Children().Select((JToken transition) => new Transition
            {
                Id = (string)transition["id"],
                Name = (string)transition["name"],
                Fields = GetFields(transition["fields"])
            });

            var count = response
                .WithFiltering()
                .PublishRange(transitions);

            response.Publish("Count", count);
        }

        /// <summary>
        /// Keeps each field's "name" and drops its key. For example, two fields named Summary and
        /// Assignee yield the indented JSON text ["Summary","Assignee"].
        /// </summary>
        private string GetFields(JToken fields)
        {
            var fieldParentObj = (JObject) fields;
            JArray fieldsJArray = new JArray();

            foreach (KeyValuePair<string, JToken> field in fieldParentObj)
            {
                var fieldName = field.Value["name"].ToString();
                fieldsJArray.Add(fieldName);
            }

            return fieldsJArray.ToString();
        }
    }    
}
