/*
 * Describes the get-comment activity. It takes a mandatory Hashtable connection and issue key, and
 * returns a typed record with the comment's long ID, text and visibility group, its author and
 * update author, and its creation and update times.
 */
using System;
using System.Collections;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Discovery
{       
    /// <inheritdoc />
    public class GetCommentActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetCommentActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // The get-comment finalizer reads back these two display names, so they must stay in
            // step with it.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddOutput("IssueKey").WithDataType(typeof(string)).WithDescription("The issue key.");
            context.AddOutput("CommentId").WithDataType(typeof(long)).WithDescription("The comment ID.");
            // Author and UpdateAuthor are typed as object, so their values pass through with no
            // declared shape.
            context.AddOutput("Author").WithDataType(typeof(object)).WithDescription("The author of the comment.");
            context.AddOutput("UpdateAuthor").WithDataType(typeof(object)).WithDescription("The author of the comment.");
            // Created and Updated are DateTime outputs, so consumers receive typed timestamps
            // rather than text.
            context.AddOutput("Created").WithDataType(typeof(DateTime)).WithDescription("The date and time that the comment was created.");
            context.AddOutput("Updated").WithDataType(typeof(DateTime)).WithDescription("The date and time that the comment was updated.");
            context.AddOutput("Comment").WithDataType(typeof(string)).WithDescription("The comment's text.");
            context.AddOutput("Visibility").WithDataType(typeof(string)).WithDescription("The group that the comment can be viewed by'.");
        }
    }
}
