/*
 * Builds the design-time form for a worklog activity. After the project initializes, the user
 * picks how the remaining estimate is adjusted. That choice selects which parameter set is
 * applied, alongside an IssueWorklog output and Visibility options drawn from project roles.
 */
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;
using static Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public sealed class SetIssueWorklogDesigner : ConnectedActivityDesignerBase
    {
        public SetIssueWorklogDesigner(IDesignContext designContext, IJiraClient jiraClient) : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            if (!TryInitializeProject())
            {
                return;
            }

            // Falls back to "Default" when nothing is stored, so a new form starts on "Update
            // estimate". The option value doubles as the parameter set name used below.
            var adjustEstimate = Properties.GetValueOrDefault("Adjust Estimate") ?? "Default";
            AddDiscovery("Adjust Estimate")
                .WithValue(adjustEstimate)
                .WithOption("Default").WithDisplayName("Update estimate")
                .WithOption("NewEstimate").WithDisplayName("Set new estimate");

            AddSmartOutputType<IssueWorklog>();

            DesignUsingParameterSet(adjustEstimate);

            AddParameter("Visibility").WithOptions(GetProjectRoles());
        }
    }
}
