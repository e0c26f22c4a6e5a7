/*
 * Retrieves sites through the domain mapper, either by looking up each given SiteId or by listing
 * sites through a request that ListSites configures in a callback. The parameter set chosen at
 * binding decides the path, and ProcessRecord writes the sequence one site at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmSite", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Site))]
    public sealed class GetSiteCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? ClientId { get; set; }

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

        /// <summary>
        /// Without ValidateNotNullOrEmpty, an empty string is accepted here and passed to the
        /// request unchanged.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string Search { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] SiteId { get; set; }

        private IEnumerable<Site> ListSites(IDomainMapper mapper)
        {
            // These lookups are deferred: GetSite runs for each ID as the output is enumerated.
            if (ParameterSetName == "ID")
                return SiteId.Select(mapper.GetSite);

            return mapper.ListSites(request =>
            {
                request.Search = Search;
                request.ClientId = ClientId;
                // IncludeActive is fixed to true whatever switches are given, while
                // IncludeInactive follows the switch.
                request.IncludeActive = true;
                request.Descending = Descending;
                request.IncludeInactive = IncludeInactive;
                // OrderBy is passed through GetJsonName for the Site type; ValidateNotNullOrEmpty
                // rejects an empty value at binding, and the value stays null when the parameter
                // is omitted.
                request.OrderBy = OrderBy.GetJsonName<Site>();
            });
        }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            WriteObject(ListSites(mapper), true);
        }
    }
}
