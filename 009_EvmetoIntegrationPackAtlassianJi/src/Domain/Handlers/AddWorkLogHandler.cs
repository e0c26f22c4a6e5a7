/*
 * Logs work against a Jira issue. Validate checks the required fields, including a value field
 * that is needed only when its estimate option is chosen. Execute builds the work log body from
 * the time spent, the description, the start date and the visibility setting. It translates the
 * remaining-estimate option into an adjustment mode and an optional new estimate. It then
 * publishes the provider's result together with the deployment type and the command.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class AddWorkLogHandler : JiraHandler<AddWorkLogCommand>
	{
		public AddWorkLogHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(AddWorkLogCommand command)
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

			// The value fields are checked only for their own option: "Set to" with an empty
			// SetToValue fails, while "Reduce by" ignores SetToValue entirely.
			if (command.RemainingEstimate == "Set to" && string.IsNullOrEmpty(command.SetToValue))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Set to Value");
			}

			if (command.RemainingEstimate == "Reduce by" && string.IsNullOrEmpty(command.ReduceByValue))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Reduce by Value");
			}

			// DateTime.MinValue is the default for an unset DateTime, so it counts as a missing
			// start date.
			if (command.DateStarted == System.DateTime.MinValue)
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Date Started");
			}
		}

		public override IActivityPublisher Execute(AddWorkLogCommand command)
		{
			var factory = new RequestFactory();
			var addWorkLogRequest = factory.CreateWorkLogRequest(command.TimeSpent, command.WorkDescription, command.DateStarted, command.ViewableBy);
			var adjustEstimate = string.Empty;
			var newEstimate = string.Empty;
			// Maps the display option to the mode passed to the provider. Only "Set to" and
			// "Reduce by" also carry a value. Any option outside these four leaves both strings
			// empty.
			switch (command.RemainingEstimate)
			{
				case "Adjust automatically":
					adjustEstimate = "auto";
					break;
				case "Use existing estimate":
					adjustEstimate = "leave";
					break;
				case "Set to":
					adjustEstimate = "new";
					newEstimate = command.SetToValue;
					break;
				case "Reduce by":
					adjustEstimate = "manual";
					newEstimate = command.ReduceByValue;
					break;
			}

			// The provider receives the issue id, the mode, the new estimate and the serialized
			// body, in that order.
			return new AddWorkLogPublisher(Provider.AddWorkLog(command.IssueId, adjustEstimate, newEstimate, addWorkLogRequest.ToString()), Provider.GetJiraDeploymentType(), command);
		}
	}
}
