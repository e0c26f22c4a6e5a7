/*
 * Builds the Get Issue activity. A Search By discovery chooses the parameter set, and the Filters
 * mode also gets one filter per filterable issue field. Every mode then gets IssueId and IssueKey
 * outputs plus one output per output-supported field, with shared names disambiguated by field id.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Designer for the "Get Issue" activity.
    /// </summary>
    public class GetIssueDesigner : ConnectedActivityDesignerBase
    {
        public GetIssueDesigner(IDesignContext designContext, IJiraClient jiraClient)
            : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            // Falls back to Filters when no Search By value is stored.
            string searchBy = GetPropertyOrDefault("Search By") ?? "Filters";

            AddDiscovery("Search By")
                .WithValue(searchBy)
                .WithOption("IssueKey").WithDisplayName("Issue Key")
                .WithOption("Query")
                .WithOption("Filters");

            // A value outside the three options adds no inputs or filters, but the field outputs
            // below are still added.
            switch (searchBy)
            {
                case "IssueKey":
                    DesignUsingParameterSet("IssueKey");
                    break;

                case "Query":
                    DesignUsingParameterSet("Query");
                    break;

                case "Filters":
                    DesignUsingParameterSet("Filters");
                    AddIssueFilters();
                    break;
            }

            AddIssueFieldOutputs();
        }

        private void AddIssueFieldOutputs()
        {
            // Grouping is ordinal, so names that differ only in case are not treated as
            // duplicates.
            var fieldsGroupedByName = IssueFields.Where(x => x.IsOutputSupported())
                                                 .GroupBy(x => x.Name, StringComparer.Ordinal);

            AddOutput("IssueId")
                .WithDataType(typeof(string));
            AddOutput("IssueKey")
                .WithDataType(typeof(string));

            // If two fields share a name, say Team with ids A and B, their outputs are labelled
            // "Team (A)" and "Team (B)". A unique name keeps its plain label.
            foreach (var group in fieldsGroupedByName)
            {
                var fieldCount = group.Count();
                if (fieldCount == 1)
                {
                    // Unambiguous fields - add as the individual item without the Id as a prefix
                    var field = group.First();
                    AddOutput(field.Id)
                        .WithDisplayName(field.Name)
                        .WithDataType(field.GetClrType());
                }
                else
                {
                    foreach (var field in group)
                    {
                        AddOutput(field.Id)
                            .WithDisplayName(field.Name + " (" + field.Id + ")")
                            .WithDataType(field.GetClrType());
                    }
                }
            }
        }

        private void AddIssueFilters()
        {
            // Identify fields with clashing names, and prefix them with the ID in the filter dropdown
            var hasDuplicateNames = IssueFields
                .GroupBy(x => x.Name, StringComparer.Ordinal)
                .ToDictionary(x => x.Key, x => x.Count() != 1);

            // hasDuplicateNames covers all IssueFields, not only output-supported ones, so a
            // filter label may carry the id where the matching output label does not. Every
            // field's name is a key there, so the lookup below finds it.
            foreach (var field in IssueFields)
            {
                // Because of short-circuiting, autocomplete data is only looked up for fields with
                // clause names. The filter is added only if that data exists and supports
                // filtering.
                if (field.ClauseNames.Any() &&
                    TryGetAutoCompleteData(field, out var autoCompleteData) &&
                    autoCompleteData.FilterSupported())
                {
                    var displayName = hasDuplicateNames[field.Name]
                        ? $"{field.Name} ({field.Id})"
                        : field.Name;

                    var fieldSuggestions = GetFieldAutoCompleteSuggestions(field);

                    AddFilter(field.Id)
                        .WithDisplayName(displayName)
                        .WithAllowedValues(fieldSuggestions)
                        .WithDataType(autoCompleteData.GetDataType())
                        .WithOperators(autoCompleteData.GetOperators());
                }
            }
        }
    }
}
