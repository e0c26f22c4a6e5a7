/*
 * Declares the remove-attachment activity's inputs, a mandatory Hashtable connection and a
 * mandatory long attachment ID, with one long output. The attachment is addressed by its ID alone,
 * so no issue key is asked for.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class RemoveAttachmentActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public RemoveAttachmentActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Attachment ID").WithDataType(typeof(long)).IsMandatory(true);
            context.AddOutputType(typeof(long));
        }
    }
}
