/*
 * Deletes a Jira attachment by its id. Validate rejects a null or empty AttachmentId. Execute
 * hands the id to the provider and returns a NullPublisher, so the activity publishes no data of
 * its own.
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
	public class DeleteAttachmentHandler : JiraHandler<DeleteAttachmentCommand>
	{
		public DeleteAttachmentHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(DeleteAttachmentCommand command)
		{
			if (string.IsNullOrEmpty(command.AttachmentId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Attachment Id");
			}
		}

		public override IActivityPublisher Execute(DeleteAttachmentCommand command)
		{
			Provider.DeleteAttachment(command.AttachmentId);
			// Nothing from the delete call is published, so an empty publisher is returned.
			return (new NullPublisher());
		}
	}
}
