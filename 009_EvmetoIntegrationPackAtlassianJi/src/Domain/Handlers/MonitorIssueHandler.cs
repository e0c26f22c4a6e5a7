/*
 * Blocks until Jira issues matching the command's filters appear as new or updated, then publishes
 * them. Each loop pass sleeps for the interval and searches the window from _timestamp to now. A
 * failed search is reported and retried on the next pass. The static _timestamp and _issueCache
 * carry state across calls and instances. The timestamp moves to the last result's updated time,
 * and the cache drops issues already seen unchanged. The new-only or updated-only flags then prune
 * results by comparing their created and updated strings.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
	public class MonitorIssueHandler : JiraHandler<MonitorIssueCommand>
	{
		/// <summary>
		/// Start of the next search window. It begins at class initialization and is moved to the
		/// updated time of the last raw result.
		/// </summary>
		private static DateTime _timestamp = DateTime.Now;
		/// <summary>
		/// Copy of the previous non-empty result set, compared in ReconcileIssueCache. It stays
		/// null until the first search that returns issues.
		/// </summary>
		private static JToken _issueCache = null;

		public MonitorIssueHandler(IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
		{
		}

		public override void Validate(MonitorIssueCommand command)
		{
			// At least one of the two monitor flags must be set; with neither set, nothing could
			// ever be published.
			if(!command.MonitorNewIssues && !command.MonitorUpdatedIssues)
			{
				throw ExceptionFactory.MonitorAlarmMissingMonitorForNewOrUpdated();
			}

			// The interval is read as seconds by the sleep below, so it must be positive.
			if(command.MonitorInterval <= 0)
			{
				throw ExceptionFactory.InvalidMonitorInterval();
			}
		}

		public override IActivityPublisher Execute(MonitorIssueCommand command)
		{
			var jFields = Provider.GetFields();
			var factory = new RequestFactory();
			var lastMonitorErrored = false;
			JObject jIssues;

			// The loop ends only at the break below or through an exception thrown outside the
			// try, so the call blocks until filtered issues remain.
			while (true)
			{
				// Sleeping comes first, so even the first search waits one full interval.
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(command.MonitorInterval));

				var currentDatetime = DateTime.Now;

				LogInfo("Building search request");

				// The request covers _timestamp through currentDatetime; after a failed search
				// _timestamp is unchanged, so the same start is used again.
				var issueRequest = factory.BuildMonitorIssueRequest(command.Filters, jFields, _timestamp, currentDatetime);

				LogInfo("Search request: {0}", issueRequest.ToString());

				try
				{					
					LogInfo("Performing search");

					jIssues = Provider.GetIssues(issueRequest.ToString());

					// Recovery is reported only on the first successful search after a failure.
					if (lastMonitorErrored)
					{
						ReportInfo("Monitor Issue - An error has been resolved", "Continuing to monitor for Jira issues");
					}

					lastMonitorErrored = false;
				}
				catch(Exception e)
				{
					lastMonitorErrored = true;
					ReportError("Monitor Issue - An error has occured monitoring for Jira issues.", "Error: {0}", e.Message);
					// Skips result handling and goes back to sleeping and searching.
					continue;
				}

				var totalIssuesFound = (string)jIssues["total"];

				// The total is compared as a string, so "0" means nothing was found.
				if (totalIssuesFound != "0")
				{
					var issues = jIssues["issues"];

					// The count is taken before pruning, so the timestamp comes from the last
					// element of the raw search results.
					var totalResults = issues.Count();

					//JSONPath wasn't working for some reason so doing this instead
					DateTime.TryParse((string)jIssues["issues"][totalResults - 1]["fields"]["updated"], out _timestamp);

					LogInfo("Reconciling issue cache");
					// Pruning works in place on the array inside jIssues, so the published object
					// loses these issues too.
					ReconcileIssueCache(issues);

					// Reconciling may have removed every issue, in which case the loop searches
					// again.
					if (issues.Count() > 0)
					{
						// When both flags are true, no filtering happens and new and updated
						// issues are both published.
						if (command.MonitorNewIssues && !command.MonitorUpdatedIssues)
						{
							LogInfo("Removing updated issues");
							RemoveUpdatedIssues(issues);
						}
						else if (!command.MonitorNewIssues && command.MonitorUpdatedIssues)
						{
							LogInfo("Removing new issues");
							RemoveNewIssues(issues);
						}

						// Breaks only if something survived the filtering; otherwise the loop
						// keeps monitoring.
						if (issues.Count() > 0)
						{
							break;
						}
					}
				}
			}

			LogInfo("Publishing issues");
			// Publishes jIssues with its "issues" array already pruned in place; the true flag
			// marks this as the monitor's call.
			return (new IssuePublisher(jIssues, true, Provider.GetJiraDeploymentType()));
		}

		/// <summary>
		/// Treats an issue as new when its created and updated strings are identical. Each pass
		/// removes at most one match and restarts the scan, repeating until a pass removes nothing.
		/// </summary>
		private static void RemoveNewIssues(IEnumerable<JToken> jIssues)
		{
			var removed = true;

			while (removed)
			{
				removed = false;
				foreach (var issue in jIssues)
				{
					var created = (string)issue["fields"]["created"];
					var updated = (string)issue["fields"]["updated"];

					if (created == updated)
					{
						issue.Remove();
						removed = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Mirror of RemoveNewIssues: an issue whose created and updated strings differ counts as
		/// updated and is removed one per pass until none remain.
		/// </summary>
		private static void RemoveUpdatedIssues(IEnumerable<JToken> jIssues)
		{
			var removed = true;

			while (removed)
			{
				removed = false;
				foreach (var issue in jIssues)
				{
					var created = (string)issue["fields"]["created"];
					var updated = (string)issue["fields"]["updated"];

					if (created != updated)
					{
						issue.Remove();
						removed = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removes from jIssues each issue whose key, created and updated all match an entry from
		/// the previous result set. Example: if the last search returned A updated at 10:00 and
		/// this one returns A at 10:00 plus B, only B is kept, while A updated at 10:05 would stay.
		/// </summary>
		private static void ReconcileIssueCache(IEnumerable<JToken> jIssues)
		{
			// Re-parsing the serialized results gives a detached copy, taken before any removal,
			// so it holds the full unpruned set.
			var issueCache = JToken.Parse(jIssues.ToString());

			//Reconcile current search results with last search results
			if (_issueCache != null)
			{
				foreach (var oldIssue in _issueCache)
				{
					var oldKey = ((string)oldIssue["key"]);
					var oldCreated = ((string)oldIssue["fields"]["created"]);
					var oldUpdated = ((string)oldIssue["fields"]["updated"]);
					foreach (var newIssue in jIssues)
					{
						var newKey = ((string)newIssue["key"]);
						var newCreated = ((string)newIssue["fields"]["created"]);
						var newUpdated = ((string)newIssue["fields"]["updated"]);

						if (oldKey == newKey && oldCreated == newCreated && oldUpdated == newUpdated)
						{
							newIssue.Remove();
							// At most one new issue is removed per cached issue before moving on
							// to the next cached issue.
							break;
						}
					}
				}
			}

			// The unpruned snapshot becomes the cache, so an issue hidden this time is still known
			// next time.
			_issueCache = issueCache;
		}
	}
}
