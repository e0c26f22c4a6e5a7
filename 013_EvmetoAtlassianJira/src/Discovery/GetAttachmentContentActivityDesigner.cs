/*
 * Declares the design-time shape of an activity that fetches attachment content: two mandatory
 * inputs, a Connection hashtable and a numeric Attachment ID, and a byte array as its output.
 */
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class GetAttachmentContentActivityDesigner : JiraDesignerBase
	{

		public GetAttachmentContentActivityDesigner(IJiraClient jiraClient)
			:base(jiraClient)
		{
		}

		public override void DesignActivity(IDesignContext context)
		{
			context.AddParameter("Connection")
				.WithDataType(typeof(Hashtable))
				.IsMandatory(true);

			context.AddParameter("Attachment ID")
				.WithDataType(typeof(long))
				.IsMandatory(true);
			
			context.AddOutputType(typeof(byte[]));
		}
	}
}
