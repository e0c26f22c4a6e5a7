/*
 * Lists the watchers of a Jira issue. Validate requires a non-empty IssueId. Execute passes the
 * provider's watcher result and the deployment type to GetWatcherPublisher.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class GetWatcherHandler : JiraHandler<GetWatcherCommand>
	{
		public GetWatcherHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetWatcherCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}
		}

		public override IActivityPublisher Execute(GetWatcherCommand command)
		{
			return new GetWatcherPublisher(Provider.GetWatchers(command.IssueId), Provider.GetJiraDeploymentType());
		}
	}
}
