/*
 * Lists the users who can be assigned issues in a Jira project. Validate requires a non-empty
 * Project. Execute converts that value with the inherited GetProjectKey before asking the
 * provider.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class GetUserHandler : JiraHandler<GetUserCommand>
	{
		public GetUserHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetUserCommand command)
		{
			if (string.IsNullOrEmpty(command.Project))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Project");
			}
		}

		public override IActivityPublisher Execute(GetUserCommand command)
		{
			return (new GetUserPublisher(Provider.GetAssignableUsersByProjectKey(GetProjectKey(command.Project))));
		}
	}
}
