/*
 * Declares the add-attachment activity's inputs, with one long output. The inputs are a Hashtable
 * connection, the issue key, the file name and the file content as a byte array, and all four are
 * mandatory. The paired finalizer reads back these same display names, so renaming one here means
 * renaming it there too.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class AddAttachmentActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public AddAttachmentActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter("Issue Key").IsMandatory(true);
            context.AddParameter("File Name").IsMandatory(true);
            context.AddParameter("Content").IsMandatory(true).WithDataType(typeof(byte[]));

            context.AddOutputType(typeof(long));
        }
    }
}
