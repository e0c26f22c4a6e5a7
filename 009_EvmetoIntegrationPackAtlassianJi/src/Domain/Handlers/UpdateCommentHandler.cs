/*
 * Replaces the text of an existing comment. Validate requires the issue id, comment id and comment
 * text. Execute builds the body with the same factory method used for adding a comment, sends it
 * to the provider, and passes the provider's response, the deployment type and the original
 * command to a publisher.
 */
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class UpdateCommentHandler : JiraHandler<UpdateCommentCommand>
    {
        public UpdateCommentHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(UpdateCommentCommand command)
        {
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }

            if (string.IsNullOrEmpty(command.CommentId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Comment Id");
            }

            if (string.IsNullOrEmpty(command.Comment))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Comment");
            }
        }

        public override IActivityPublisher Execute(UpdateCommentCommand command)
        {
            RequestFactory requestFactory = new RequestFactory();

            // ViewableBy is not validated, so it may be empty and is passed to the factory as
            // given.
            JObject data = requestFactory.CreateAddCommentRequest(command.Comment, command.ViewableBy);

            // Arguments are evaluated left to right, so the update call runs before
            // GetJiraDeploymentType.
            return new UpdateCommentPublisher(
                Provider.UpdateComment(command.IssueId, command.CommentId, data.ToString()),
                Provider.GetJiraDeploymentType(),
                command);
        }
    }
}
