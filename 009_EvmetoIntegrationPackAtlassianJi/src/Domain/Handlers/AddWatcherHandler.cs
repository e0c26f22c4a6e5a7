/*
 * Adds a watcher to a Jira issue. Validate requires both a non-empty issue id and a non-empty
 * watcher. Execute passes them to the provider unchanged. It returns a NullPublisher because
 * nothing from the call is published.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class AddWatcherHandler : JiraHandler<AddWatcherCommand>
	{
		public AddWatcherHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(AddWatcherCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}

			if (string.IsNullOrEmpty(command.Watcher))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Watcher");
			}
		}
		
		public override IActivityPublisher Execute(AddWatcherCommand command)
		{
			Provider.AddWatcher(command.IssueId, command.Watcher);
			return (new NullPublisher());
		}
	}
}
