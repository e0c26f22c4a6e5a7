using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	/// <summary>
	/// Describes one issue comment as activity data. Each property is both an output and a filter
	/// under the same display name.
	/// </summary>
	[ActivityData]
	public class IssueComment
	{
		/// <summary>
		/// A string id, unlike the int id on IssueAttachment.
		/// </summary>
		[ActivityOutput("Comment Id"), ActivityFilter("Comment Id")]
		public string Id { get; set; }
		/// <summary>
		/// Shares its display name with the Viewable By input that Add Comment and Update Comment
		/// set.
		/// </summary>
		[ActivityOutput("Viewable By"), ActivityFilter("Viewable By")]
		public string ViewableBy { get; set; }
		/// <summary>
		/// The author group describes who created the comment; the Update Author group below
		/// repeats it for the last editor.
		/// </summary>
		[ActivityOutput("Author Name"), ActivityFilter("Author Name")]
		public string AuthorName { get; set; }
		[ActivityOutput("Author Account Id"), ActivityFilter("Author Account Id")]
		public string AuthorAccountId { get; set; }
		[ActivityOutput("Author Display Name"), ActivityFilter("Author Display Name")]
		public string AuthorDisplayName { get; set; }
		[ActivityOutput("Author Email Address"), ActivityFilter("Author Email Address")]
		public string AuthorEmailAddress { get; set; }
		/// <summary>
		/// Active flags are bools and read false when not set.
		/// </summary>
		[ActivityOutput("Author Active"), ActivityFilter("Author Active")]
		public bool AuthorActive { get; set; }
		[ActivityOutput("Comment"), ActivityFilter("Comment")]
		public string Comment { get; set; }
		[ActivityOutput("Update Author Name"), ActivityFilter("Update Author Name")]
		public string UpdateAuthorName { get; set; }
		[ActivityOutput("Update Author Account Id"), ActivityFilter("Update Author Account Id")]
		public string UpdateAuthorAccountId { get; set; }
		[ActivityOutput("Update Author Display Name"), ActivityFilter("Update Author Display Name")]
		public string UpdateAuthorDisplayName { get; set; }
		[ActivityOutput("Update Author Email Address"), ActivityFilter("Update Author Email Address")]
		public string UpdateAuthorEmailAddress { get; set; }
		[ActivityOutput("Update Author Active"), ActivityFilter("Update Author Active")]
		public bool UpdateAuthorActive { get; set; }
		/// <summary>
		/// CreatedDate and UpdatedDate are DateTime values and are DateTime.MinValue when not set.
		/// </summary>
		[ActivityOutput("Created Date"), ActivityFilter("Created Date")]
		public DateTime CreatedDate { get; set; }
		[ActivityOutput("Updated Date"), ActivityFilter("Updated Date")]
		public DateTime UpdatedDate { get; set; }
	}
}
