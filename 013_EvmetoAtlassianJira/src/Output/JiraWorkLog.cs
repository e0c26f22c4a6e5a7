/*
 * Defines the Author shape shared by the output records and builds worklog records from worklog
 * JSON. Author is filled by Json.NET's ToObject, which matches JSON keys through the JsonProperty
 * names, and WorklogInfo reads the remaining fields directly and parses the textual time spent.
 */
using Evmeto.Atlassian.Jira.Domain;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Evmeto.Atlassian.Jira.Output
{
	/// <summary>
	/// Properties map to the JSON keys named in JsonProperty, so a property can be renamed without
	/// changing which key fills it.
	/// </summary>
	public sealed class Author
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "accountId")]
		public string AccountId { get; set; }

		[JsonProperty(PropertyName = "displayName")]
		public string DisplayName { get; set; }

		[JsonProperty(PropertyName = "emailAddress")]
		public string EmailAddress { get; set; }

		[JsonProperty(PropertyName = "active")]
		public bool IsActive { get; set; }
	}

	public sealed class WorklogInfo
	{
		public WorklogInfo(string issueKey, JToken source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			IssueKey = issueKey ?? throw new ArgumentNullException("issueKey");

			WorkLogId = (long)source["id"];
			Author = source["author"].ToObject<Author>();
			UpdateAuthor = source["updateAuthor"].ToObject<Author>();
			// A missing comment becomes an empty string, and further down a missing visibility
			// becomes All Users.
			Comment = source["comment"]?.Value<string>() ?? string.Empty;
			Created = source["created"].Value<DateTime>();
			Updated = source["updated"].Value<DateTime>();
			Visibility = source["visibility"]?["value"].Value<string>() ?? "All Users";
			Started = source["started"].Value<DateTime>();
			// timeSpent arrives as text such as 1h 30m and is converted by ParseJiraTimespan.
			TimeSpent = Parsers.ParseJiraTimespan(source["timeSpent"].Value<string>());
		}

		public string IssueKey { get; set; }

		public long WorkLogId { get; set; }

		public Author Author { get; set; }

		public Author UpdateAuthor { get; set; }

		public DateTime Created { get; set; }

		public DateTime Updated { get; set; }

		public DateTime Started { get; set; }

		public string Comment { get; set; }

		public string Visibility { get; set; }

		public TimeSpan TimeSpent { get; set; }
	}
}
