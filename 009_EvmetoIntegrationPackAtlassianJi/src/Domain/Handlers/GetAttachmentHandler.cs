/*
 * Lists a Jira issue's attachments by fetching the whole issue by id. The attachment data is left
 * for GetAttachmentPublisher to extract from that issue, with help from the deployment type.
 * Validate requires only a non-empty IssueId.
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
	public class GetAttachmentHandler : JiraHandler<GetAttachmentCommand>
	{
		public GetAttachmentHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(GetAttachmentCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}
		}

		public override IActivityPublisher Execute(GetAttachmentCommand command)
		{
			var issue = Provider.GetIssue(command.IssueId);
			// The issue is passed whole; no separate attachments call is made.
			return new GetAttachmentPublisher(issue, Provider.GetJiraDeploymentType());
		}
	}
}
