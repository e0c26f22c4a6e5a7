/*
 * Edits an existing work log entry. Validate requires the issue id, time spent, a
 * remaining-estimate option, a value for "Set to", and a start date. Execute builds the work log
 * body, turns the estimate option into a provider code with an optional time value, and sends the
 * update. It then publishes the provider's response together with the deployment type and the
 * command.
 */
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class UpdateWorkLogHandler : JiraHandler<UpdateWorkLogCommand>
    {
        public UpdateWorkLogHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(UpdateWorkLogCommand command)
        {
            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }

            if (string.IsNullOrEmpty(command.TimeSpent))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Time Spent");
            }

            if (string.IsNullOrEmpty(command.RemainingEstimate))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Remaining Estimate");
            }

            if (command.RemainingEstimate == "Set to" && string.IsNullOrEmpty(command.SetToValue))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Set to Value");
            }

            // DateTime.MinValue is the default of an unset DateTime, so it stands for a missing
            // start date.
            if (command.DateStarted == DateTime.MinValue)
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Date Started");
            }
        }

        public override IActivityPublisher Execute(UpdateWorkLogCommand command)
        {
            RequestFactory requestFactory = new RequestFactory();

            JObject data = requestFactory.CreateWorkLogRequest(command.TimeSpent, command.WorkDescription, command.DateStarted, command.ViewableBy);

            string newEstimate = string.Empty;
            string maxTimeSpent = string.Empty;

            // Three options are mapped: "Adjust automatically" to "auto", "Use existing estimate"
            // to "leave", and "Set to" to "new" with SetToValue as the time value, so "1d" gives
            // ("new", "1d"). Any other value leaves both strings empty.
            switch (command.RemainingEstimate)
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
            }

            // WorkLogId is not checked in Validate and is passed to the provider as given.
            return new UpdateWorkLogPublisher(
                Provider.UpdateWorkLog(command.IssueId, command.WorkLogId, newEstimate, maxTimeSpent, data.ToString()),
                Provider.GetJiraDeploymentType(),
                command);
        }
    }
}
