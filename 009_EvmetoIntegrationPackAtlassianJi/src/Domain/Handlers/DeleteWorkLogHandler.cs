/*
 * Deletes a work log entry and tells the provider how to adjust the issue's remaining estimate
 * afterwards. Validate makes sure the chosen adjustment option comes with the value it needs.
 * Execute turns the option's display text into a provider code plus an optional time value.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class DeleteWorkLogHandler : JiraHandler<DeleteWorkLogCommand>
    {
        public DeleteWorkLogHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(DeleteWorkLogCommand command)
        {
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }

            if (string.IsNullOrEmpty(command.WorkLogId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Work Log Id");
            }

            if (string.IsNullOrEmpty(command.AdjustEstimate))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Remaining Estimate");
            }

            // Only the two options that carry a value need one; "Adjust automatically" and "Use
            // existing estimate" pass with both value fields empty.
            if (command.AdjustEstimate == "Set to" && string.IsNullOrEmpty(command.SetToValue))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Set to Value");
            }

            if (command.AdjustEstimate == "Increase by" && string.IsNullOrEmpty(command.IncreaseByValue))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Increase By Value");
            }
        }

        public override IActivityPublisher Execute(DeleteWorkLogCommand command)
        {
            string newEstimate = string.Empty;
            string maxTimeSpent = string.Empty;

            // Maps each option label to a code. For example, "Set to" with SetToValue "2h" yields
            // newEstimate "new" and maxTimeSpent "2h", while "Use existing estimate" yields
            // "leave" and an empty maxTimeSpent.
            switch (command.AdjustEstimate)
            {
                case ("Adjust automatically"):
                    newEstimate = "auto";
                    break;
                case ("Use existing estimate"):
                    newEstimate = "leave";
                    break;
                case ("Set to"):
                    newEstimate = "new";
                    maxTimeSpent = command.SetToValue;
                    break;
                case ("Increase by"):
                    newEstimate = "manual";
                    maxTimeSpent = command.IncreaseByValue;
                    break;
            }

            // A label outside the four cases leaves both strings empty, and they are still passed
            // to the provider.
            Provider.DeleteWorkLog(command.IssueId, command.WorkLogId, newEstimate, maxTimeSpent);

            return new NullPublisher();
        }
    }
}
