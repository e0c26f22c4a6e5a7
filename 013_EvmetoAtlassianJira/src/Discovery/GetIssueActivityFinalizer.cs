/*
 * Chooses the get-issue parameter set from the designer's 'Search By' choice and binds that set's
 * parameters to the designer inputs of the same mode. The Query and IssueKey sets pass their
 * inputs straight through. The Filters set is used only when at least one filter has a value; it
 * then converts the set filters into one expression through a provider built from
 * DiscoverGetIssue. Any other choice falls to the Default set, which binds only the connection and
 * the paging inputs.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Finalizes GetIssue activities.
    /// </summary>
    public class GetIssueActivityFinalizer : JiraFinalizerBase
    {
        /// <inheritdoc />
        public GetIssueActivityFinalizer(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // A missing property becomes 'Default', which no case names, so it reaches the default
            // branch.
            var searchBy = context.Properties.GetValueOrDefault("Search By") ?? "Default";
            switch (searchBy)
            {
                case "Query":
                    context.UseParameterSet("Query")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("Offset").ToParameter("Offset")
                        .SetParameter("Limit").ToParameter("Limit")
                        .SetParameter("Ascending").ToParameter("Ascending")
                        .SetParameter("Query").ToParameter("Query");
                    break;

                case "Filters":
                    // If all filters are left empty then just use the default parameter set. Otherwise use the defined operator (from dropdowns).
                    if (context.ListFiltersThatAreSet().Any())
                    {
                        // The provider is built only in this branch, so DiscoverGetIssue runs only
                        // when some filter is set.
                        var provider = new JiraAutocompleteFormatProvider(DiscoverGetIssue());
                        context.UseParameterSet("Filters")
                            .SetParameter("Connection").ToParameter("Connection")
                            .SetParameter("Offset").ToParameter("Offset")
                            .SetParameter("Limit").ToParameter("Limit")
                            .SetParameter("Ascending").ToParameter("Ascending")
                            .SetParameter("Filters").ToFilterExpression(provider);
                    }
                    else
                    {
                        // With no filter set, this binds exactly what the default branch binds.
                        context.UseParameterSet("Default")
                            .SetParameter("Connection").ToParameter("Connection")
                            .SetParameter("Offset").ToParameter("Offset")
                            .SetParameter("Limit").ToParameter("Limit")
                            .SetParameter("Ascending").ToParameter("Ascending");
                    }

                    break;

                case "Issue Key":
                // Both spellings are accepted, and both read the designer's 'Issue Key' input.
                case "IssueKey":
                    context.UseParameterSet("IssueKey")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("IssueKey").ToParameter("Issue Key");
                    break;

                default:
                    context.UseParameterSet("Default")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("Offset").ToParameter("Offset")
                        .SetParameter("Limit").ToParameter("Limit")
                        .SetParameter("Ascending").ToParameter("Ascending");
                    break;
            }
        }
    }
}
