/*
 * Flattens an attachment JSON object into a typed record tied to its issue key; a null source or a
 * null issue key throws ArgumentNullException.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Evmeto.Atlassian.Jira.Output
{
	public sealed class AttachmentInfo
	{
		public AttachmentInfo(string issueKey, JObject source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			IssueKey = issueKey ?? throw new ArgumentNullException("issueKey");

			AttachmentId = (long)source["id"];
			Created = source["created"].Value<DateTime>();
			MimeType = (string)source["mimeType"];
			FileName = (string)source["filename"];
			FileSize = (long)source["size"];
			// Author is optional: a missing author token leaves the property null, while id,
			// created and size are read without such a guard.
			Author = source["author"]?.ToObject<Author>();
		}

		public long AttachmentId { get; set; }

		public Author Author { get; set; }

		public DateTime Created { get; set; }

		public string FileName { get; set; }

		public long FileSize { get; set; }

		public string IssueKey { get; set; }

		public string MimeType { get; set; }
	}
}
