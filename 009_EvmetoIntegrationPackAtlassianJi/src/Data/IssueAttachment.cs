/*
 * Describes one issue attachment as activity data. Each property is published as an output and
 * offered as a filter under the same display name.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	[ActivityData]
	public class IssueAttachment
	{
		/// <summary>
		/// Id and FileSize are ints here, while comment and work log ids are strings.
		/// </summary>
		[ActivityOutput("Attachment Id"), ActivityFilter("Attachment Id")]
		public int Id { get; set; }
		[ActivityOutput("File Size"), ActivityFilter("File Size")]
		public int FileSize { get; set; }
		[ActivityOutput("Filename"), ActivityFilter("Filename")]
		public string FileName { get; set; }
		[ActivityOutput("Mime Type"), ActivityFilter("Mime Type")]
		public string MimeType { get; set; }
		/// <summary>
		/// Both author name and account id are present; AddCommentActivity publishes Author Name
		/// only for Server and Author Account Id only for Cloud.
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
		/// Defaults to false when the value is not set.
		/// </summary>
		[ActivityOutput("Author Active"), ActivityFilter("Author Active")]
		public bool AuthorActive { get; set; }
		[ActivityOutput("Created Date"), ActivityFilter("Created Date")]
		public DateTime CreatedDate { get; set; }
	}
}
