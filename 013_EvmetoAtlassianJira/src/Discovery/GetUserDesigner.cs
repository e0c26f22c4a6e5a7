/*
 * Builds the Get User activity, choosing the parameter set from the Search By discovery
 * (ProjectKey by default) and always adding AtlassianUser as the smart output type.
 */
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Designer for the "Get User" activity.
    /// </summary>
    public sealed class GetUserDesigner : ConnectedActivityDesignerBase
    {
        public GetUserDesigner(IDesignContext designContext, IJiraClient jiraClient)
            : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = GetPropertyOrDefault("Search By") ?? "ProjectKey";

            AddDiscovery("Search By")
                .WithValue(searchBy)
                .WithOption("ProjectKey").WithDisplayName("Project")
                .WithOption("AccountId").WithDisplayName("Account ID");
            // The stored value is used directly as the parameter set name, without being checked
            // against the two options.
            DesignUsingParameterSet(searchBy);
            
            AddSmartOutputType<AtlassianUser>();
            if(searchBy == "ProjectKey")
            {
                // Runs after the parameter-set pass, and AddParameter keys builders by id, before
                // Projects are attached as named resources.
                AddParameter("ProjectKey").WithNamedResources(Projects);
            }
        }
    }
}
