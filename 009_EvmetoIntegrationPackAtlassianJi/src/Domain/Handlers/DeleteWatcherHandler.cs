/*
 * Removes a watcher from an issue. Validate requires both the issue id and the watcher value, and
 * Execute forwards them unchanged to the provider and returns a NullPublisher, since the removal
 * yields no output data.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class DeleteWatcherHandler : JiraHandler<DeleteWatcherCommand>
    {
        public DeleteWatcherHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(DeleteWatcherCommand command)
        {
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }

            // The watcher string is not checked for format here; any non-empty value reaches the
            // provider as given.
            if (string.IsNullOrEmpty(command.Watcher))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Watcher");
            }
        }

        public override IActivityPublisher Execute(DeleteWatcherCommand command)
        {
            Provider.DeleteWatcher(command.IssueId, command.Watcher);
            return new NullPublisher();
        }
    }
}
