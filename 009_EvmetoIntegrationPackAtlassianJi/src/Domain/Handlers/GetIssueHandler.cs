/*
 * Searches Jira for issues and publishes them. Validate accepts every command, so filters and
 * paging values reach the request builder as they are.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class GetIssueHandler : JiraHandler<GetIssueCommand>
	{
		public GetIssueHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetIssueCommand command)
		{
		}

		public override IActivityPublisher Execute(GetIssueCommand command)
		{
			// The field list is fetched before building the request because the builder takes it
			// as input. The false flag given to IssuePublisher differs from the true passed by the
			// monitor handler.
			var jFields = Provider.GetFields();
			var factory = new RequestFactory();
			var issueRequest = factory.BuildGetIssueRequest(command.Filters, command.StartAt, command.MaxResults, jFields);
			return new IssuePublisher(Provider.GetIssues(issueRequest.ToString()), false, Provider.GetJiraDeploymentType());
		}
	}
}
