/*
 * Deletes a Jira issue by id. Validate requires a non-empty IssueId. Execute forwards the id and
 * the DeleteSubTasks flag to the provider, so the command decides whether sub-tasks are included.
 * It returns a NullPublisher.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class DeleteIssueHandler : JiraHandler<DeleteIssueCommand>
	{
		public DeleteIssueHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(DeleteIssueCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}
		}

		public override IActivityPublisher Execute(DeleteIssueCommand command)
		{
			Provider.DeleteIssue(command.IssueId, command.DeleteSubTasks);
			return (new NullPublisher());
		}
	}
}
