using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides activity designer for Set-JiraIssue.
    /// </summary>
    public class SetIssueActivityDesigner : JiraDesignerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetIssueActivityDesigner"/> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public SetIssueActivityDesigner(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);

            // All fields are listed, not only those of one project or issue type, because the
            // issue is not known at design time.
            List<FieldMeta> fields = GetFields();

            AddParameters(context, fields);

            context.AddOutputType(typeof(long));
        }

        /// <summary>
        /// Adds the parameters.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="issueTypeFields">The issue type fields.</param>
        private void AddParameters(IDesignContext context, List<FieldMeta> issueTypeFields)
        {
            var inputFields = issueTypeFields;

            // Fields that cannot be entered as input are skipped; every other field becomes an
            // optional parameter.
            foreach (var fieldMeta in inputFields)
            {
                if (!fieldMeta.InputSupported())
                {
                    continue;
                }

                // A custom field's id is added to its name only when another field has the same
                // name, which keeps the display names distinct.
                var name = string.IsNullOrEmpty(fieldMeta.Schema.CustomId)
                    ? fieldMeta.Name
                    : inputFields.Where(custom => custom.Name == fieldMeta.Name).Count() == 1

                        // Hide the id number as only one custom field with the name.
                        ? fieldMeta.Name
                        : $"{fieldMeta.Name} ({fieldMeta.Id})";

                // The parameter is keyed by field id, which the Values hashtable mapping depends
                // on.
                var parameter = context.AddParameter(fieldMeta.Id).WithDisplayName(name)
                    .WithDataType(fieldMeta.ToClrType()).IsDynamic().IsMandatory(false);

                AddBrowsers(fieldMeta, parameter);
            }
        }
    }
}
