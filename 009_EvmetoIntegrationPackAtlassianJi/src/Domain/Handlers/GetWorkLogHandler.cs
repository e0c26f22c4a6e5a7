/*
 * Lists the work logs recorded on a Jira issue. Validate requires a non-empty IssueId. Execute
 * fetches the logs from the provider and hands them, with the deployment type, to
 * GetWorkLogPublisher.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class GetWorkLogHandler : JiraHandler<GetWorkLogCommand>
	{
		public GetWorkLogHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetWorkLogCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}
		}

		public override IActivityPublisher Execute(GetWorkLogCommand command)
		{
			return new GetWorkLogPublisher(Provider.GetWorkLogs(command.IssueId), Provider.GetJiraDeploymentType());
		}
	}
}
