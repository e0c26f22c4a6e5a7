/*
 * Builds the design-time form for setting an issue comment. It returns early if the project cannot
 * be initialized. Otherwise it applies the "Default" parameter set, declares an IssueComment
 * output and fills the Visibility options from the project's roles.
 */
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class SetIssueCommentDesigner : ConnectedActivityDesignerBase
    {
        public SetIssueCommentDesigner(IDesignContext designContext, IJiraClient jiraClient) : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            if (!TryInitializeProject())
            {
                return;
            }

            // This form only ever applies the parameter set named "Default".
            DesignUsingParameterSet("Default");

            AddSmartOutputType<IssueComment>();

            UpdateParameter("Visibility").WithOptions(GetProjectRoles());
        }
    }
}
