/*
 * Builds the remove-worklog design surface around an 'Adjust Estimate' choice of Automatic, New,
 * Leave or Manual, which defaults to Automatic. The connection, issue key and long worklog ID are
 * always mandatory. New adds a mandatory TimeSpan new estimate, Manual adds a mandatory TimeSpan
 * increase, and Automatic and Leave add nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class RemoveWorkLogActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public RemoveWorkLogActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            var estimated = context.Properties.GetValueOrDefault("Adjust Estimate") ?? "Automatic";
            context.AddDiscovery("Adjust Estimate").WithValue(estimated).WithValues("Automatic", "New", "Leave", "Manual");

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddParameter("Work Log ID").WithDataType(typeof(long)).IsMandatory(true);

            // The comparison is ordinal and case-sensitive, and so is the finalizer's switch. Only
            // the exact strings 'New' and 'Manual' add an estimate input.
            if (estimated.Equals("New", StringComparison.Ordinal))
            {
                context.AddParameter("New Estimate").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            }

            if (estimated.Equals("Manual", StringComparison.Ordinal))
            {
                context.AddParameter("Increase Estimate By").WithDataType(typeof(TimeSpan)).IsMandatory(true);
            }

            context.AddOutputType(typeof(long));
        }
    }
}
