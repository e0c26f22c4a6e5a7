/*
 * Turns the JSON returned after adding a comment into activity outputs. The project and issue id
 * come from the command and the comment id and author details from the response. The deployment
 * type decides which author identifier is published.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class AddCommentPublisher : IActivityPublisher
    {
        private JObject _response;
        private JiraDeploymentType _jiraType;
        private readonly AddCommentCommand _command;

        public AddCommentPublisher(JObject response, JiraDeploymentType jiraType, AddCommentCommand command)
        {
            _response = response;
            _jiraType = jiraType;
            _command = command;
        }
        
        public void Publish(IActivityResponse response)
        {            
            response.Publish("Project", _command.Project);  
            response.Publish("Issue Id", _command.IssueId); 
            response.Publish("Comment Id", _response["id"].Value<string>());
            // Cloud responses identify the author by accountId and Server ones by name. A
            // deployment type that is neither publishes neither identifier.
            if (_jiraType == JiraDeploymentType.Cloud) { response.Publish("Author Account Id", _response["author"]["accountId"].Value<string>()); }
            if (_jiraType == JiraDeploymentType.Server) { response.Publish("Author Name", _response["author"]["name"].Value<string>()); }
            response.Publish("Author Display Name", _response["author"]["displayName"].Value<string>());
            // Casting to string rather than calling Value<string>() lets an author without an
            // emailAddress publish null.
            response.Publish("Author Email Address", (string)_response["author"]["emailAddress"]);
        }
    }
}
