/*
 * Retrieves suppliers through the domain mapper in a single ProcessRecord. In the ID set each
 * SupplierId is mapped to GetSupplier. In the Default set, ListSuppliers is called with a callback
 * that copies the limit, search, sort and activity options onto the request. The chosen sequence
 * is then written to the pipeline enumerated.
 */
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmSupplier", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Supplier))]
    public sealed class GetSupplierCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter Descending { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter IncludeInactive { get; set; }

        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] SupplierId { get; set; }

        /// <summary>
        /// There is no range validation here, so any int the caller passes is handed to the
        /// request; when omitted, it takes the base DefaultLimit.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// This defaults to an empty string rather than null, so the request's Search is null only
        /// when $null is passed explicitly.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string Search { get; set; } = string.Empty;

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            // In the ID set, each GetSupplier call is deferred until WriteObject enumerates the
            // sequence.
            var sites = ParameterSetName == "ID"
                ? SupplierId.Select(mapper.GetSupplier)
                : mapper.ListSuppliers(request =>
                {
                    request.Limit = Limit;
                    request.Search = Search;
                    // IncludeActive is always true; IncludeInactive follows the switch.
                    request.IncludeActive = true;
                    request.Descending = Descending;
                    request.IncludeInactive = IncludeInactive;
                    request.OrderBy = OrderBy.GetJsonName<Supplier>();
                });

            WriteObject(sites, true);
        }
    }
}
