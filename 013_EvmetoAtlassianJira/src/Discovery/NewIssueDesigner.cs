using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Evmeto.Atlassian.Jira.Internal.InputFieldMetadataExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.StringExtensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class NewIssueDesigner : ConnectedActivityDesignerBase
    {
        public NewIssueDesigner(IDesignContext designContext, IJiraClient jiraClient) : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            if (!TryInitializeProject())
            {
                return;
            }

            // An issue type chosen under the previous project may not exist in the new one, so a
            // project change clears it and the user picks again.
            var issueType = HasPropertyChanged("Project") ? string.Empty : Properties.GetValueOrDefault("Issue Type");
            AddDiscovery("Issue Type")
                .WithValue(issueType)
                .WithNamedResources(GetIssueTypes());

            // Field metadata depends on the issue type, so with none chosen (null or empty) only
            // the project and issue type pickers are shown.
            if (issueType.IsNullOrEmpty())
            {
                return;
            }

            // Add output type
            AddOutputType<string>();

            // Connection
            AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // Materialised once because AddParameters enumerates the fields twice, for the name
            // grouping and for the loop.
            var createFields = GetCreateFieldMetadata(issueType).ToList();
            AddParameters(createFields);
        }

        private void AddParameters(ICollection<CreateFieldMetadata> fields)
        {
            // Names are compared ordinally, so "Team" and "team" do not conflict. Every field
            // counts, including ones skipped below, so a name shared with an unsupported field
            // still gets the id suffix, e.g. "Team (id)".
            var namesWithConflicts = fields.GroupBy(x => x.Name, System.StringComparer.Ordinal)
                .ToDictionary(grouping => grouping.Key, grouping => grouping.Count() != 1);

            // The `GroupBy` operation means we lose track of the `Id`, so filter before returning built-in fields
            foreach (var field in fields.Where(x => x.InputSupported()))
            {
                // If another field has the same name, add the field's id so these are distinguishable
                var dataName = namesWithConflicts[field.Name]
                    ? $"{field.Name} ({field.Id})"
                    : field.Name;

                // Note: do not set IsDynamic to true here - it increases the number of API calls by
                // two per field, which may drastically increase the time to save the form
                AddIssueFieldParameter(field)
                    .WithDisplayName(dataName)
                    .IsMandatory(field.Required);
            }
        }
    }
}
