/*
 * Creates one automation request from a hashtable of data and writes the created request to the
 * pipeline. The offering is named either by id or by service, folder and offering name.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.New, "AutomationRequest")]
    [OutputType(typeof(PSObject))]
    public sealed class NewRequestCommand : AutomationPortalCommandBase
    {
        /// <summary>
        /// Data and ExternalId name no parameter set, so they belong to both sets.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Data { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ExternalId { get; set; }

        [Parameter(ParameterSetName = "Name", Mandatory = false)]
        [ValidateNotNull]
        public string FolderName { get; set; }

        [Parameter(ParameterSetName = "Id", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        [ValidateRange(1, int.MaxValue)]
        public int OfferingId { get; set; }

        [Parameter(ParameterSetName = "Name", Mandatory = true)]
        [ValidateNotNull]
        public string OfferingName { get; set; }

        [Parameter(ParameterSetName = "Name", Mandatory = true)]
        [ValidateNotNull]
        public string ServiceName { get; set; }

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            // The set name is compared ignoring case, and any set other than "Id" goes to the name
            // overload. There FolderName may be null, because it is optional.
            var result = ParameterSetName.Equals("Id", StringComparison.OrdinalIgnoreCase)
                             ? mapper.CreateRequest(OfferingId, Data, ExternalId)
                             : mapper.CreateRequest(ServiceName, FolderName, OfferingName, Data, ExternalId);

            WriteObject(result);
        }
    }
}
