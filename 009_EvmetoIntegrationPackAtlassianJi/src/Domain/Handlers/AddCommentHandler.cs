/*
 * Adds a comment to a Jira issue. Validate rejects a command whose issue id or comment text is
 * null or empty. Execute builds a comment request from the text and the visibility setting, then
 * sends its string form to the provider for that issue. It wraps the provider's result, the
 * deployment type and the original command in an AddCommentPublisher.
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
	public class AddCommentHandler : JiraHandler<AddCommentCommand>
	{
		public AddCommentHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(AddCommentCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}

			if (string.IsNullOrEmpty(command.Comment))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Comment");
			}
		}

		public override IActivityPublisher Execute(AddCommentCommand command)
		{
			var factory = new RequestFactory();
			var addCommentRequest = factory.CreateAddCommentRequest(command.Comment, command.ViewableBy);
			// The request travels as serialized JSON text rather than as a JObject.
			var jResult = Provider.AddComment(command.IssueId, addCommentRequest.ToString());
			var deploymentMode = Provider.GetJiraDeploymentType();
			return new AddCommentPublisher(jResult, deploymentMode, command);
		}
	}
}
