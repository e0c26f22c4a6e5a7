/*
 * Publishes the attachments described by a JSON array as column-style outputs: one list per
 * attribute, where the nth entry of each list belongs to the nth attachment. The output names are
 * registered before the loop, so an empty array still publishes every name with an empty list.
 * Cloud deployments get an author account id column and Server deployments an author name column;
 * any other deployment type gets neither. Count is the number of attachment ids collected.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class UploadAttachmentPublisher : IActivityPublisher
    {
        private readonly JArray _response;
        private readonly JiraDeploymentType _jiraType;

        public UploadAttachmentPublisher(JArray response, JiraDeploymentType jiraType)
        {
            _response = response;
            _jiraType = jiraType;
        }

        public void Publish(IActivityResponse response)
        {
            var parsedOutput = new Dictionary<string, List<string>>();

            parsedOutput.Add(@"Attachment Id", new List<string>());
            parsedOutput.Add(@"Filename", new List<string>());
            parsedOutput.Add(@"File Size", new List<string>());
            parsedOutput.Add(@"Mime Type", new List<string>());
            if (_jiraType == JiraDeploymentType.Cloud)
            { parsedOutput.Add(@"Author Account Id", new List<string>()); }
            if (_jiraType == JiraDeploymentType.Server)
            { parsedOutput.Add(@"Author Name", new List<string>()); }
            parsedOutput.Add(@"Author Display Name", new List<string>());
            parsedOutput.Add(@"Author Email Address", new List<string>());
            parsedOutput.Add(@"Created Date", new List<string>());


            // Value<string>() throws when its key is missing, so every such property must be
            // present. The email address uses a cast instead, which yields null when the property
            // is missing.
            foreach (JToken result in _response)
            {
                parsedOutput[@"Attachment Id"].Add(result[@"id"].Value<string>());
                parsedOutput[@"Filename"].Add(result[@"filename"].Value<string>());
                // Size is stored as text; a size of 2048 becomes "2048".
                parsedOutput[@"File Size"].Add(result[@"size"].Value<string>());
                parsedOutput[@"Mime Type"].Add(result[@"mimeType"].Value<string>());
                if (_jiraType == JiraDeploymentType.Cloud)
                { parsedOutput[@"Author Account Id"].Add(result[@"author"][@"accountId"].Value<string>()); }
                if (_jiraType == JiraDeploymentType.Server)
                { parsedOutput[@"Author Name"].Add(result[@"author"][@"name"].Value<string>()); }
                parsedOutput[@"Author Display Name"].Add(result[@"author"][@"displayName"].Value<string>());
                parsedOutput[@"Author Email Address"].Add((string)result[@"author"][@"emailAddress"]);
                // The created value is taken as text through Value<string>() rather than parsed
                // through JiraDateTimeHelpers.
                parsedOutput[@"Created Date"].Add(result[@"created"].Value<string>());
            }

            // Each registered name is published with its full list, including names whose list is
            // empty.
            foreach (KeyValuePair<string, List<string>> field in parsedOutput)
            {
                response.PublishRange(field.Key, field.Value);
            }

            // Count is the number of "Attachment Id" entries, one per element of the response
            // array.
            response.Publish(@"Count", parsedOutput[@"Attachment Id"].Count);
        }
    }
}
