/*
 * Describes the get-user activity. Its inputs are a mandatory Hashtable connection and a mandatory
 * project drop-down filled from GetProjects. Its outputs are typed user attributes: account ID,
 * e-mail, name, display name, active flag, locale and time zone.
 */
using System;
using System.Collections;
using System.Linq;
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
    public class GetUserActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetUserActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            // GetProjects is called on every design pass. Its items are cast to object to suit
            // WithValues, and the chosen value reaches the finalizer as 'Project'.
            context.AddParameter("Project").WithValues(GetProjects().Cast<object>()).IsMandatory(true);
            context.AddOutput("AccountId").WithDataType(typeof(string)).WithDescription("The user's account Id.");
            context.AddOutput("EmailAddress").WithDataType(typeof(string)).WithDescription("The user's email address.");
            context.AddOutput("Name").WithDataType(typeof(string)).WithDescription("The user's name.");
            context.AddOutput("DisplayName").WithDataType(typeof(string)).WithDescription("The user's display name.");
            // IsActive is the only output not typed as string; it is a bool.
            context.AddOutput("IsActive").WithDataType(typeof(bool)).WithDescription("Is the user active.");
            context.AddOutput("Locale").WithDataType(typeof(string)).WithDescription("The user's locale.");
            context.AddOutput("TimeZone").WithDataType(typeof(string)).WithDescription("The user's time zone.");
        }
    }
}
