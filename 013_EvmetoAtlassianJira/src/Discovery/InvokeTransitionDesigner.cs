/*
 * Builds the design-time form for moving an issue through a workflow transition. After the project
 * initializes, the user picks an Issue Type. Only once a type is picked does the form declare a
 * string output and the Connection, IssueKey, TransitionId and Comment parameters. AddParameters
 * then turns that type's create-field metadata into one dynamic parameter per supported field.
 */
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Evmeto.Atlassian.Jira.Internal.InputFieldMetadataExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.StringExtensions;
using static Evmeto.IntegrationModule.Common.Extensions.DictionaryExtensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class InvokeTransitionDesigner : ConnectedActivityDesignerBase
    {
        public InvokeTransitionDesigner(IDesignContext designContext, IJiraClient jiraClient) : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            if (!TryInitializeProject())
            {
                return;
            }

            // Changing the project resets the issue type to empty, which also halts the design at
            // the check below until a type is picked again.
            var issueType = HasPropertyChanged("Project") ? string.Empty : Properties.GetValueOrDefault("Issue Type");
            AddDiscovery("Issue Type")
                .WithValue(issueType)
                .WithNamedResources(GetIssueTypes());

            if (issueType.IsNullOrEmpty())
            {
                return;
            }

            // Add output type
            AddOutputType<string>();

            // Connection
            AddParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddParameter("IssueKey")
                .WithDataType<string>()
                .IsMandatory(true);

            AddParameter("TransitionId")
                .WithDataType<int>()
                .IsMandatory(true);

            AddParameter("Comment")
                .WithDataType<string>();

            // Add parameters based on the field metadata
            var createFields = GetCreateFieldMetadata(issueType).ToList();
            AddParameters(createFields);
        }

        private void AddParameters(ICollection<CreateFieldMetadata> fields)
        {
            // Maps each field name to whether more than one field shares it, compared
            // case-sensitively. Unsupported fields count too, so two fields named "Team" both map
            // to true even if only one is shown.
            var namesWithConflicts = fields.GroupBy(x => x.Name, System.StringComparer.Ordinal)
                .ToDictionary(grouping => grouping.Key, grouping => grouping.Count() != 1);

            // The `GroupBy` operation means we lose track of the `Id`, so filter before returning built-in fields
            foreach (var field in fields.Where(x => x.InputSupported()))
            {
                // If another field has the same name, add the field's id so these are distinguishable
                var dataName = namesWithConflicts[field.Name]
                    ? $"{field.Name} ({field.Id})"
                    : field.Name;

                // Parameters are keyed by field id, so same-named fields stay separate. For
                // example, a field "Team" with id customfield_1 that conflicts with another "Team"
                // is shown as "Team (customfield_1)". Its type, allowed values and required flag
                // come from the metadata.
                AddParameter(field.Id)
                    .IsDynamic(true)
                    .WithDisplayName(dataName)
                    .WithDataType(field.GetClrType())
                    .WithAllowedValues(field.AllowedValues)
                    .IsMandatory(field.Required);
            }
        }
    }
}
