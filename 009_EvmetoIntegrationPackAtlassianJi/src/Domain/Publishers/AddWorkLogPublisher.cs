/*
 * Publishes the result of adding a work log as activity outputs. The issue id comes from the
 * command and the work log id and author details from the response. The deployment type picks the
 * author identifier.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class AddWorkLogPublisher : IActivityPublisher
    {
        private JObject _response;
        private JiraDeploymentType _jiraType;
        private readonly AddWorkLogCommand _command;

        public AddWorkLogPublisher(JObject response, JiraDeploymentType jiraType, AddWorkLogCommand command)
        {
            _response = response;
            _jiraType = jiraType;
            _command = command;
        }
        
        public void Publish(IActivityResponse response)
        {
            // Unlike the comment publisher, no project is published here, only the issue id the
            // command targeted.
            response.Publish("Issue Id", _command.IssueId); 
            response.Publish("Work Log Id", _response["id"].Value<string>());
            // Cloud authors carry accountId and Server authors carry name, so exactly one of these
            // two outputs appears for those deployment types.
            if (_jiraType == JiraDeploymentType.Cloud) { response.Publish("Author Account Id", _response["author"]["accountId"].Value<string>()); }
            if (_jiraType == JiraDeploymentType.Server) { response.Publish("Author Name", _response["author"]["name"].Value<string>()); }
            response.Publish("Author Display Name", _response["author"]["displayName"].Value<string>());
            // The email address can be absent, for example when hidden by privacy settings;
            // the string conversion then publishes null.
            response.Publish("Author Email Address", (string)_response["author"]["emailAddress"]);
        }
    }
}
