/*
 * Reads automation offerings in one of three ways chosen by parameter set: by id, by service,
 * folder and offering name, or as a filtered, sorted and limited listing. The Default-set
 * parameters are copied into an options callback passed to ListOfferings, and the Id and Name sets
 * never read them. Results are written with enumeration on, so each offering goes down the
 * pipeline separately.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationOffering", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetOfferingCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Optional in the Name set, so it may reach GetOffering as null.
        /// </summary>
        [Parameter(ParameterSetName = "Name", Mandatory = false)]
        [ValidateNotNull]
        public string FolderName { get; set; }

        [Parameter(ParameterSetName = "Id", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public int[] OfferingId { get; set; }

        [Parameter(ParameterSetName = "Name", Mandatory = true)]
        [ValidateNotNull]
        public string OfferingName { get; set; }

        /// <summary>
        /// Caps the listing at 500 unless set; only the Default set uses it.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = 500;
        [Parameter(ParameterSetName = "Name", Mandatory = true)]
        [ValidateNotNull]
        public string ServiceName { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; } = "ID";

        protected override void ProcessRecordCore(DomainMapper mapper)
        {
            switch (ParameterSetName)
            {
                case "Id":
                {
                    // Select is lazy, so each id is fetched only as WriteObject enumerates the
                    // sequence, and earlier offerings are written before later ids are looked up.
                    WriteObject(OfferingId.Select(mapper.GetOffering), true);
                    break;
                }

                case "Name":
                {
                    WriteObject(mapper.GetOffering(ServiceName, FolderName, OfferingName), true);
                    break;
                }

                // Reached for the Default set, the only other declared set.
                default:
                {
                    var result = mapper.ListOfferings(options =>
                    {
                        options.Limit = Limit;
                        options.Descending = Descending;
                        // The OrderBy text, "ID" unless set, is turned into a sort order for
                        // offerings by ResolveSortOrder.
                        options.OrderBy = ResolveSortOrder<AutomationOffering>(OrderBy);
                        // ToList builds the filters inside the callback, so the options hold a
                        // finished list rather than a lazy sequence.
                        options.Filters = Internal.FilterBuilder<AutomationOffering>.BuildFilters(Filters).ToList();
                    });
                    
                    WriteObject(result, true);
                    break;
                }
            }
        }
    }
}
