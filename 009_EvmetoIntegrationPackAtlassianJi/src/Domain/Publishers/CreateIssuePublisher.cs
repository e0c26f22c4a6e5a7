/*
 * Publishes a created issue as activity outputs, echoing the caller's project and issue type and
 * reading the issue id and key from the returned JSON.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class CreateIssuePublisher : IActivityPublisher
    {
        private JObject _response;
        private string _project;
        private string _issueType;

        public CreateIssuePublisher(string project, string issueType, JObject response)
        {
            _project = project;
            _issueType = issueType;
            _response = response;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish("Project", _project);
            response.Publish("Issue Type", _issueType);
            // The id and key are read only here, so a response missing either one fails when
            // outputs are published, not when the publisher is constructed.
            response.Publish("Issue Id", _response["id"].Value<string>());
            response.Publish("Issue Key", _response["key"].Value<string>());
        }
    }
}
