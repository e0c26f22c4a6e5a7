/*
 * Reads the comments of one issue. After Validate confirms an issue id, Execute fetches the
 * comments through the provider and passes them, with the provider's deployment type, to a
 * publisher.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class GetCommentHandler : JiraHandler<GetCommentCommand>
    {
        public GetCommentHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(GetCommentCommand command)
        {
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }
        }

        public override IActivityPublisher Execute(GetCommentCommand command)
        {
            // Both provider calls run before the publisher is built, so a failure in either
            // produces no publisher.
            return new GetCommentPublisher(Provider.GetComments(command.IssueId), Provider.GetJiraDeploymentType());
        }
    }
}
