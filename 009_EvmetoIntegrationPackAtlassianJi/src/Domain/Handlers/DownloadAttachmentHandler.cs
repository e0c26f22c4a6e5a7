/*
 * Downloads a Jira attachment to a local folder. Validate requires both a non-empty AttachmentId
 * and a non-empty DestinationFolder. Execute passes both values to the provider as given and
 * returns a NullPublisher, so the activity publishes no data.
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
	public class DownloadAttachmentHandler : JiraHandler<DownloadAttachmentCommand>
	{
		public DownloadAttachmentHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(DownloadAttachmentCommand command)
		{
			if (string.IsNullOrEmpty(command.AttachmentId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Attachment Id");
			}

			if (string.IsNullOrEmpty(command.DestinationFolder))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Destination Folder");
			}
		}

		public override IActivityPublisher Execute(DownloadAttachmentCommand command)
		{
			var factory = new RequestFactory();
			// The folder path is not checked or normalized here; whatever the command holds
			// reaches the provider.
			Provider.DownloadAttachment(command.AttachmentId, command.DestinationFolder);
			return (new NullPublisher());
		}
	}
}
