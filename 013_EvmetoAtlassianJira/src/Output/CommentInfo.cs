/*
 * Builds a typed comment record from a comment JSON object and the key of the issue it belongs to;
 * a null argument throws ArgumentNullException.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Evmeto.Atlassian.Jira.Output
{
	public sealed class CommentInfo
	{
		public CommentInfo(string issueKey, JObject source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			IssueKey = issueKey ?? throw new ArgumentNullException("issueKey");

			CommentId = source["id"].Value<long>();
			Comment = source["body"].Value<string>();
			Created = source["created"].Value<DateTime>();
			Updated = source["updated"].Value<DateTime>();
			// Authors are optional and stay null when their tokens are absent.
			Author = source["author"]?.ToObject<Author>();
			UpdateAuthor = source["updateAuthor"]?.ToObject<Author>();
			// Without a visibility object the comment is reported as visible to All Users;
			// otherwise the object's value field is used.
			Visibility = source["visibility"]?["value"].Value<string>() ?? "All Users";
		}

		public string IssueKey { get; set; }

		public long CommentId { get; set; }

		public Author Author { get; set; }

		public Author UpdateAuthor { get; set; }

		public DateTime Created { get; set; }

		public DateTime Updated { get; set; }

		public string Comment { get; set; }

		public string Visibility { get; set; }
	}
}
