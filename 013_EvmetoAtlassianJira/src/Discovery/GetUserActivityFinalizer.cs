/*
 * Binds the get-user Default parameter set. ProjectName is filled from the designer's 'Project'
 * drop-down and Connection from 'Connection'. The parameter name differs from the display name, so
 * both sides must be kept in step.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetUserActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public GetUserActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("ProjectName")     .ToParameter("Project")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
