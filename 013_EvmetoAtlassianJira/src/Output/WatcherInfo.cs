/*
 * Builds a watcher record from a user JSON token and the key of the watched issue; a null argument
 * throws ArgumentNullException.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Evmeto.Atlassian.Jira.Output
{
	public sealed class WatcherInfo
	{
		public string IssueKey { get; set; }

		public string Name { get; set; }

		public string AccountId { get; set; }

		public string DisplayName { get; set; }

		public string WatcherKey { get; set; }

		public bool IsActive { get; set; }

		public WatcherInfo(string issueKey, JToken source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			IssueKey = issueKey ?? throw new ArgumentNullException("issueKey");

			// The cast requires an object token; name and accountId may be absent and then become
			// empty strings, while displayName, key and active are read directly.
			Name = ((JObject)source).ContainsKey("name") ? (string)source["name"] : "";
			AccountId = ((JObject)source).ContainsKey("accountId") ? (string)source["accountId"] : "";
			DisplayName = (string)source["displayName"];
			WatcherKey = (string)source["key"];
			IsActive = (bool)source["active"];
		}
	}
}
