/*
 * Maps the "watchers" array of a JSON response into IssueWatcher records and publishes them,
 * followed by their count. The deployment type decides which identity field is read: Server fills
 * WatcherName from "name", Cloud fills WatcherAccountId from "accountId", and the unused field is
 * an empty string.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System.Linq;


namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class GetWatcherPublisher : IActivityPublisher
    {
        private readonly JObject _response;
        private readonly JiraDeploymentType _jiraType;


        public GetWatcherPublisher(JObject response, JiraDeploymentType jiraType)
        {
            _response = response;
            _jiraType = jiraType;
        }

        public void Publish(IActivityResponse response)
        {
            // Mapping is deferred until the sequence is enumerated, and each watcher needs an
            // "active" value for the bool cast to succeed.
            var watchers = _response["watchers"].Children().Select(watcher => new IssueWatcher
            {
                WatcherName = _jiraType == JiraDeploymentType.Server ? (string)watcher["name"] : "",
                WatcherAccountId = _jiraType == JiraDeploymentType.Cloud ? (string)watcher["accountId"] : "",
                WatcherDisplayName = (string)watcher["displayName"],
                WatcherKey = (string)watcher["key"],
                WatcherActive = (bool)watcher["active"]
            });

            // Count is the value PublishRange returns, not the size of the JSON array.
            var count = response.WithFiltering().PublishRange(watchers);
            response.Publish("Count", count);
        }
    }
}
