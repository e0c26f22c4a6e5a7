/*
 * Describes the get-worklog activity. It takes a mandatory Hashtable connection and issue key. It
 * returns a typed record with the worklog's long ID, its object-typed author and update author,
 * its created, updated and start times, and its description, visibility group and time spent.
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
    public class GetWorkLogActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetWorkLogActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // The get-worklog finalizer reads back these two display names.
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddOutput("IssueKey").WithDataType(typeof(string)).WithDescription("The issue key.");
            // WorkLogId is a long, the same type the remove-worklog and set-worklog designers
            // declare for their 'Work Log ID' input.
            context.AddOutput("WorkLogId").WithDataType(typeof(long)).WithDescription("The worklog ID.");
            context.AddOutput("Author").WithDataType(typeof(object)).WithDescription("The author of the worklog.");
            context.AddOutput("UpdateAuthor").WithDataType(typeof(object)).WithDescription("The author that updated the worklog.");
            context.AddOutput("Created").WithDataType(typeof(DateTime)).WithDescription("The date and time that the worlog was created.");
            context.AddOutput("Updated").WithDataType(typeof(DateTime)).WithDescription("The date and time that the worlog was updated.");
            // Created, Updated and Started are all DateTime outputs. TimeSpent is declared as
            // string, so the duration reaches consumers as text rather than as a TimeSpan.
            context.AddOutput("Started").WithDataType(typeof(DateTime)).WithDescription("The date and time that work started.");
            context.AddOutput("Comment").WithDataType(typeof(string)).WithDescription("The description of the work that was done.");
            context.AddOutput("Visibility").WithDataType(typeof(string)).WithDescription("The group that the worklog can be viewed by.");
            context.AddOutput("TimeSpent").WithDataType(typeof(string)).WithDescription("The time that was spent on the worklog.");
        }
    }
}
