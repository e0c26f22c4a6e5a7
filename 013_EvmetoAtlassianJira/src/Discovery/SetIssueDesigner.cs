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
    public class SetIssueDesigner : ConnectedActivityDesignerBase
    {
        public SetIssueDesigner(IDesignContext designContext, IJiraClient jiraClient)
            : base(designContext, jiraClient)
        {
        }

        public override void DesignActivity()
        {
            if (!TryInitializeProject())
            {
                return;
            }

            // An issue type chosen under the previous project may not exist in the new one, so a
            // project change clears it.
            var issueType = HasPropertyChanged("Project") ? string.Empty : Properties.GetValueOrDefault("Issue Type");
            AddDiscovery("Issue Type")
                .WithValue(issueType)
                .WithNamedResources(GetIssueTypes());

            // Without an issue type neither edit nor create metadata can be requested, so only the
            // pickers are shown.
            if (issueType.IsNullOrEmpty())
            {
                return;
            }

            // Add connection parameter
            AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // Issue Key
            AddParameter("IssueKey")
                .WithDataType<string>()
                .IsMandatory(true);

            // Add output type
            AddOutputType<string>();

            // Self-hosted JIRA should return edit metadata rather than create metadata for the
            // purposes of updating an issue. However, Cloud JIRA does not allow a call to the 'editmeta' API when only
            // the Browse Projects permission is granted, and so when we can't call editmeta (because there's no
            // issue to modify yet), fall back to createmeta
            if (TryGetEditMetadata(issueType, out var editFields))
            {
                AddParameters(editFields);
                // Returning here keeps the create metadata from being fetched and the fields from
                // being added a second time.
                return;
            }

            var createFields = GetCreateFieldMetadata(issueType);
            AddParameters(createFields);
        }

        /// <summary>
        /// Dictionary keys are field ids. Name conflicts are counted over all values, including
        /// fields skipped below, so a duplicate name always shows its id.
        /// </summary>
        private void AddParameters(IDictionary<string, InputFieldMetadata> fields)
        {
            var namesWithConflicts = fields.Values.GroupBy(x => x.Name, System.StringComparer.Ordinal)
                .ToDictionary(grouping => grouping.Key, grouping => grouping.Count() != 1);

            foreach (var (id, field) in fields)
            {
                // Skipping happens after the grouping, so the conflict map still contains every
                // name the loop can look up.
                if (!field.InputSupported())
                {
                    continue;
                }

                // If another field has the same name, add the field's id so these are distinguishable
                var dataName = namesWithConflicts[field.Name]
                    ? $"{field.Name} ({id})"
                    : field.Name;

                // Note: do not use IsDynamic(true) when building the activity here - it increases the number of API calls by
                // two per field, which may drastically increase the time to save the form
                AddIssueFieldParameter(id, field).WithDisplayName(dataName);
            }
        }

        /// <summary>
        /// Neither overload marks fields mandatory, even those whose create metadata says Required.
        /// Conflicts are checked ordinally, so names that differ only in case stay unsuffixed.
        /// </summary>
        private void AddParameters(ICollection<CreateFieldMetadata> fields)
        {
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
                    .WithDisplayName(dataName);
            }
        }
    }
}
