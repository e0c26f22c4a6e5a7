/*
 * Uploads one or more files to a Jira issue. Validate requires a non-empty IssueId and a non-empty
 * Attachments string. Execute splits that string on commas and passes the parts to the provider.
 * The provider result and the deployment type then go to UploadAttachmentPublisher.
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
	public class UploadAttachmentHandler : JiraHandler<UploadAttachmentCommand>
	{
		public UploadAttachmentHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(UploadAttachmentCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}

			if (string.IsNullOrEmpty(command.Attachments))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Attachments");
			}
		}

		public override IActivityPublisher Execute(UploadAttachmentCommand command)
		{
			var factory = new RequestFactory();
			// Parts are not trimmed, so "a.txt, b.txt" yields "a.txt" and " b.txt", and a trailing
			// comma adds an empty entry.
			var lines = command.Attachments.Split(',');

			return new UploadAttachmentPublisher(Provider.UploadAttachments(command.IssueId, lines), Provider.GetJiraDeploymentType());
		}
	}
}
