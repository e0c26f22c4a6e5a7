/*
 * Deletes one comment from an issue. Validate rejects a missing issue or comment id, and Execute
 * passes both straight to the provider and returns a NullPublisher, so the activity publishes no
 * output data.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class DeleteCommentHandler : JiraHandler<DeleteCommentCommand>
    {
        public DeleteCommentHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(DeleteCommentCommand command)
        {
            // The checks run in order, so when both ids are empty only the Issue Id error is
            // reported.
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }

            if (string.IsNullOrEmpty(command.CommentId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Comment Id");
            }
        }

        public override IActivityPublisher Execute(DeleteCommentCommand command)
        {
            Provider.DeleteComment(command.IssueId, command.CommentId);
            return new NullPublisher();
        }
    }
}
