/*
 * Lists the workflow transitions currently available for a Jira issue. Validate requires a
 * non-empty IssueId. Execute passes the provider's transitions result directly to
 * GetTransitionPublisher.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class GetTransitionHandler : JiraHandler<GetTransitionCommand>
	{
		public GetTransitionHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetTransitionCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}
		}

		public override IActivityPublisher Execute(GetTransitionCommand command)
		{
			return new GetTransitionPublisher(Provider.GetTransitions(command.IssueId));
		}
	}
}
