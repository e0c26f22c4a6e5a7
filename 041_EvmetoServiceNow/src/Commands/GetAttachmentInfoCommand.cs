/*
 * Cmdlet that lists the attachments of one record and writes each one as a ServiceNowAttachment.
 * ServiceNowUtils.ParseTableName first normalizes the table name. The attachment service then
 * lists attachments for that table and sys ID, and the inherited ToServiceNowAttachment converts
 * each result before it is written.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.ServiceNow.Data;
using Evmeto.ServiceNow.Domain;
using System.Management.Automation;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceNowAttachmentInfo")]
    [OutputType(typeof(ServiceNowAttachment))]
    public class GetAttachmentInfoCommand : ServiceNowCommandBase
    {

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <summary>
        /// Sys ID can be piped directly or bound by property name, including through its spaced
        /// alias.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Sys ID")]
        public string SysId { get; set; }


        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            ValidateLicense();
            IAttachmentService attachmentService = GetAttachmentService();
            var extractedTableName = ServiceNowUtils.ParseTableName(TableName);
            var attachments = attachmentService.ListAttachments(extractedTableName, SysId);
            foreach (Attachment attachment in attachments)
            {
                WriteObject(ToServiceNowAttachment(attachment));
            }
        }
    }
}
