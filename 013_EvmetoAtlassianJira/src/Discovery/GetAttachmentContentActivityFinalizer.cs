/*
 * Maps the designer's display parameters onto the runtime command's parameters in the "Default"
 * set, so "Attachment ID" feeds AttachmentId and "Connection" passes through; the display names
 * must match those the designer registers.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;
using System.Management.Automation;

namespace Evmeto.Atlassian.Jira.Discovery
{
	public class GetAttachmentContentActivityFinalizer : JiraFinalizerBase
	{

		public GetAttachmentContentActivityFinalizer(IJiraClient jiraClient)
			:base(jiraClient)
		{
		}

		public override void FinalizeActivity(IFinalizeContext context)
		{
			context.UseParameterSet("Default")
				.SetParameter("AttachmentId").ToParameter("Attachment ID")
				.SetParameter("Connection").ToParameter("Connection");
		}

	}
}
