/*
 * Publishes an updated work log as Orchestrator outputs. The issue id comes from the command, and
 * the work log id and the author and update author details come from the returned JSON. The
 * deployment type picks the identity field: account id for Cloud and user name for Server. Display
 * name and email address are published either way.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class UpdateWorkLogPublisher : IActivityPublisher
    {
        private JObject _response;
        private JiraDeploymentType _jiraType;
        private UpdateWorkLogCommand _command;

        public UpdateWorkLogPublisher(JObject response, JiraDeploymentType jiraType, UpdateWorkLogCommand command)
        {            
            _response = response;
            _jiraType = jiraType;
            _command = command;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish("Issue Id", _command.IssueId);
            response.Publish("Work Log Id", _response["id"].Value<string>());

            // Cloud and Server are checked separately, so any other deployment type publishes
            // neither an account id nor a name.
            if (_jiraType == JiraDeploymentType.Cloud)
            {
                response.Publish("Author Account Id", _response["author"]["accountId"].Value<string>());
            }

            if (_jiraType == JiraDeploymentType.Server)
            {
                response.Publish("Author Name", _response["author"]["name"].Value<string>());
            }

            response.Publish("Author Display Name", _response["author"]["displayName"].Value<string>());
            response.Publish("Author Email Address", (string)_response["author"]["emailAddress"]);

            if (_jiraType == JiraDeploymentType.Cloud)
            {
                response.Publish("Update Author Account Id", _response["updateAuthor"]["accountId"].Value<string>());
            }

            if (_jiraType == JiraDeploymentType.Server)
            {
                response.Publish("Update Author Name", _response["updateAuthor"]["name"].Value<string>());
            }

            response.Publish("Update Author Display Name", _response["updateAuthor"]["displayName"].Value<string>());
            // As with the author's address, the cast tolerates a missing emailAddress and
            // publishes null, unlike the Value<string>() reads.
            response.Publish("Update Author Email Address", (string)_response["updateAuthor"]["emailAddress"]);
        }
    }
}
