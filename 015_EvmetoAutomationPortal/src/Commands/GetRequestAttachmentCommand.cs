/*
 * Reads request attachments: one attachment by id in the default AttachmentId set, or a listing of
 * all attachments of a request named by id or by a piped request object. Only the listing path
 * uses Limit, Descending, OrderBy and Filters, which are packed into an options callback for
 * ListAttachments. A single attachment is written as one object, and a listing is enumerated onto
 * the pipeline.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationRequestAttachment", DefaultParameterSetName = "AttachmentId")]
    [OutputType(typeof(PSObject))]
    public sealed class GetRequestAttachmentCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "AttachmentId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int AttachmentId { get; set; }

        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        [Parameter(ParameterSetName = "InputObject", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public AutomationRequest InputObject { get; set; }
        [Parameter(ParameterSetName = "RequestId", Mandatory = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int RequestId { get; set; }

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // Any set other than AttachmentId means a listing, whether the request came as
            // RequestId or as InputObject.
            if (base.ParameterSetName == "AttachmentId")
            {
                var result = mapper.GetAttachment(AttachmentId);
                WriteObject(result);
            }
            else
            {
                // IsParameterSet picks RequestId when that set is bound; otherwise the Id of the
                // piped request is used.
                var requestId = IsParameterSet("RequestId") ? RequestId : InputObject.Id;
                var result = mapper.ListAttachments(requestId, options =>
                {
                    options.Limit = Limit;
                    options.Descending = Descending;
                    options.OrderBy = ResolveSortOrder<AutomationAttachment>(OrderBy);
                    options.Filters = Internal.FilterBuilder<AutomationAttachment>.BuildFilters(Filters).ToList();
                });
                
                // True enumerates the listing so each attachment is written separately.
                WriteObject(result, true);
            }
        }

        /// <summary>
        /// Filters, Limit and OrderBy belong only to the RequestId and InputObject sets; an empty
        /// Filters array is allowed and yields an empty filter list.
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public int Limit { get; set; } = 500;

        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        public string OrderBy { get; set; } = "ID";
    }
}
