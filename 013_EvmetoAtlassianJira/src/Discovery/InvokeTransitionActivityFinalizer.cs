/*
 * Maps the designed transition form onto the cmdlet's parameters. The Transition By property,
 * defaulting to Transition Name as in the designer, names the parameter set and decides whether
 * TransitionName or TransitionId is bound. The shared inputs are bound by their design-time
 * display names, and the dynamic field values are gathered into one Values hashtable.
 */
using System;
using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for Invoke-JiraIssueTransition.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class InvokeTransitionActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvokeTransitionActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public InvokeTransitionActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var transitionBy = context.Properties.GetValueOrDefault("Transition By") ?? "Transition Name";

            // The format provider is built from DiscoverSetIssue, the same source
            // SetIssueActivityFinalizer uses, and is handed to ToHashTableExpression to shape the
            // Values entry.
            var formatProvider = new JiraFieldMetaFormatProvider(DiscoverSetIssue());

            var parameterSet = context.UseParameterSet(transitionBy)
                .SetParameter("IssueKey").ToParameter("Issue Key")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Comment").ToParameter("Comment")
                .SetParameter("Visibility").ToParameter("Visibility")
                .SetParameter("Values").ToHashTableExpression(formatProvider);

            // Only an exact ordinal match binds a transition parameter, which mirrors the
            // designer's own checks.
            if (transitionBy.Equals("Transition Name", StringComparison.Ordinal))
            {
                parameterSet.SetParameter("TransitionName").ToParameter("Transition Name");
            }

            if (transitionBy.Equals("Transition ID", StringComparison.Ordinal))
            {
                parameterSet.SetParameter("TransitionId").ToParameter("Transition ID");
            }
        }
    }
}
