/*
 * Moves a Jira issue through a workflow transition chosen by id or by name. Validate requires an
 * issue id and, when a transition id is given, checks that it parses as an integer. Execute loads
 * field info for the project and issue type named in the inputs and reads the issue's available
 * transitions. From that list it resolves the missing half of the id/name pair. It then builds the
 * request from the inputs, the comment, the id and the field info, sends it, and publishes the id,
 * name and issue id.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class TransitionIssueHandler : JiraHandler<TransitionIssueCommand>
	{
		public TransitionIssueHandler(IJiraProvider provider, IActivityLogger logger)
			: base(provider, logger)
		{
		}

		public override void Validate(TransitionIssueCommand command)
		{
			if (string.IsNullOrEmpty(command.IssueId))
			{
				throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
			}

			if (!string.IsNullOrEmpty(command.TransitionId))
			{
				// The parsed number is discarded; the check only proves the id is numeric, and the
				// string form is used later.
				var t = 0;
				if (!int.TryParse(command.TransitionId, out t))
				{
					throw ExceptionFactory.TransitionIdNotNumeric();
				}
			}
		}

		public override IActivityPublisher Execute(TransitionIssueCommand command)
		{
			string transitionId;

			// The field info depends on the "Project" and "Issue Type" inputs, read directly from
			// the command's input collection.
			var fieldInfo = GetFieldInfo(command.Inputs["Project"].AsString(), command.Inputs["Issue Type"].AsString());
			var jTransitions = Provider.GetTransitions(command.IssueId);
			var factory = new RequestFactory();

			string transitionName;

			JObject transitionIssueRequest;

			// When both are supplied, the id takes precedence and the given name is ignored.
			if (!string.IsNullOrEmpty(command.TransitionId))
			{
				transitionId = command.TransitionId;

				var transitions = jTransitions["transitions"].Where(p => (string)p["id"] == transitionId);

				if (!transitions.Any())
				{
					// The error lists every available transition as "id = name" pairs, for example
					// "11 = Start, 21 = Done".
					throw ExceptionFactory.TransitionNotFound(string.Join(", ", jTransitions["transitions"]
						.Select(p => $"{(string)p["id"]} = {(string)p["name"]}")));
				}

				// Single requires exactly one match, so two transitions sharing this id would
				// throw.
				transitionName = transitions.Single()["name"].ToString();
			}
			else
			{
				if (string.IsNullOrEmpty(command.TransitionName))
				{
					throw ExceptionFactory.SpecifyTransitionIdOrName();
				}

				// Names are matched by exact, case-sensitive string equality.
				var transitions = jTransitions["transitions"].Where(p => (string)p["name"] == command.TransitionName);

				if (!transitions.Any())
				{
					throw ExceptionFactory.TransitionNotFound(string.Join(", ", jTransitions["transitions"]
						.Select(p => $"{(string)p["id"]} = {(string)p["name"]}")));
				}

				transitionName = command.TransitionName;
				transitionId = transitions.Single()["id"].ToString();
			}

			transitionIssueRequest = factory.CreateTransitionIssueRequest(command.Inputs, command.TransitionComment, transitionId, fieldInfo.ToList(), Provider.GetJiraDeploymentType());

			Provider.TransitionIssue(command.IssueId, transitionIssueRequest.ToString());

			return new TransitionIssuePublisher(transitionId, transitionName, command.IssueId);
		}
	}
}
