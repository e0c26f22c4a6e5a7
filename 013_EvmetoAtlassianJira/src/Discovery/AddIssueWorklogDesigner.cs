/*
 * Describes, at design time, an activity that adds a worklog to a Jira issue by declaring an
 * estimate-adjustment choice, the output type and the input parameters. The chosen adjustment is
 * read from the stored properties before the choice is declared again, and that value decides
 * which extra mandatory estimate parameter joins the fixed set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class AddIssueWorklogDesigner : ConnectedActivityDesignerBase
    {
        public AddIssueWorklogDesigner(IDesignContext designContext, IJiraClient jiraClient) :
            base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            // When initialization fails the method returns before declaring anything, so the
            // activity has no discovery, output or parameters.
            if (!TryInitializeProject()) return;

            // An unset property takes the Default set, which adds no estimate parameter below.
            var estimateType = Properties.GetValueOrDefault("Adjust Estimate") ?? "Default";

            // WithValue re-applies the value read above, so the discovery keeps showing the
            // current selection.
            AddDiscovery("Adjust Estimate")
                .WithValue(estimateType)
                .WithOption("Default").WithDisplayName("Reduce estimate by time spent")
                .WithOption("NewEstimate").WithDisplayName("Set new estimate")
                .WithOption("ReduceEstimate").WithDisplayName("Reduce estimate");

            AddSmartOutputType<IssueWorklog>();

            AddParameter("Connection").WithDataType<Hashtable>().IsMandatory();
            AddParameter("IssueKey").WithDataType<string>().IsMandatory();
            AddParameter("Started").WithDataType<DateTime>().IsMandatory();
            AddParameter("TimeSpent").WithDataType<string>().IsMandatory();
            AddParameter("Comment").WithDataType<string>();

            // Visibility is optional; its allowed values come from GetProjectRoles.
            AddParameter("Visibility").WithDataType<string>()
                .WithOptions(GetProjectRoles());

            // Example: "NewEstimate" adds a mandatory NewEstimate parameter, while "Default" or
            // any unrecognised string matches no case and adds nothing.
            switch (estimateType)
            {
                case "NewEstimate":
                    AddParameter("NewEstimate").WithDataType<string>().IsMandatory();
                    break;
                case "ReduceEstimate":
                    AddParameter("ReduceEstimate").WithDataType<string>().IsMandatory();
                    break;
            }
        }
    }
}
