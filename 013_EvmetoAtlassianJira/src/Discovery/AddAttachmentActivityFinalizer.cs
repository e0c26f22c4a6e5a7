/*
 * Binds the add-attachment activity's Default parameter set. Each SetParameter names a parameter
 * of the set, and the ToParameter string names the designer input that fills it. So 'Issue Key'
 * feeds IssueKey, 'File Name' feeds FileName, and Content and Connection keep their names.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Finalizes AddAttachment activities.
    /// </summary>
    public class AddAttachmentActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public AddAttachmentActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                .SetParameter("IssueKey")        .ToParameter("Issue Key")
                .SetParameter("FileName")        .ToParameter("File Name")
                .SetParameter("Content")         .ToParameter("Content")
                .SetParameter("Connection").ToParameter("Connection");
        }
    }
}
