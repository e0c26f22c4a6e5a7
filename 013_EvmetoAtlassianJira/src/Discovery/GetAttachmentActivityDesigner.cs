/*
 * Describes the get-attachment activity. It takes a mandatory Hashtable connection and issue key,
 * and returns a typed record with the attachment's long ID, file name, long byte size, MIME type,
 * author and creation time.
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
    public class GetAttachmentActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetAttachmentActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // The display names 'Connection' and 'Issue Key' must match the ToParameter strings in
            // the get-attachment finalizer.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);

            // IssueKey is returned with each record, so every output can be traced to the issue it
            // was read from.
            context.AddOutput("IssueKey").WithDataType(typeof(string)).WithDescription("The issue key.");
            context.AddOutput("AttachmentId").WithDataType(typeof(long)).WithDescription("The ID of the attachment.");
            context.AddOutput("FileName").WithDataType(typeof(string)).WithDescription("The file name of the attachment.");
            context.AddOutput("FileSize").WithDataType(typeof(long)).WithDescription("The size of the attachment in bytes.");
            context.AddOutput("MimeType").WithDataType(typeof(string)).WithDescription("The MIME type of the attachment.");
            // Author is typed as object rather than string, so its value passes through with no
            // declared shape.
            context.AddOutput("Author").WithDataType(typeof(object)).WithDescription("The author of the attachment.");
            context.AddOutput("Created").WithDataType(typeof(DateTime)).WithDescription("The date that the attachment was added.");
        }
    }
}
