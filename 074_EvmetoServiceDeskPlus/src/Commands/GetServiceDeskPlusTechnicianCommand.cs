using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    /// <summary>
    /// Retrieves a list of technicians.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusTechnician", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusTechnicianCommand : ServiceDeskPlusCommand            
    {
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Ascending sort order</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// <para type="description">Filters for the request, specified as PSObjsct in JSON format.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = new PSObject[0];

        /// <summary>
        /// <para type="description">Limits the number of results in the response.(MAX VALUE 100)
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateRange(1, 100)]
        public int Limit { get; set; } = DefaultLimit;
        /// <summary>
        /// <para type="description">Deals with the starting indices of response.
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Sorting field for the response.</para>
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// <para type="description">Gets the requested technician directly by its ID.</para>
        /// </summary>
        [Parameter(ParameterSetName = "TechnicianId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] TechnicianId { get; set; }

        /// <summary>
        /// Technician results are written one by one to the pipeline, not as a single array.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            var technician = GetTechnician(domainService);
            this.WriteObject(technician, enumerateCollection: true);
        }

        /// <summary>
        /// Paging and sorting only apply to the Default set; Limit is held to 1 through 100 by
        /// validation.
        /// </summary>
        private SearchInfo GetSearchInfo()
        {
            return new SearchInfo(Filters)
            {
                Offset = this.Offset,
                Limit = this.Limit,
                OrderBy = this.OrderBy,
                IsAscending = this.Ascending
            };
        }

        /// <summary>
        /// Either looks up each given ID or runs one filtered search, depending on the parameter
        /// set bound.
        /// </summary>
        private IEnumerable<object> GetTechnician(IDomainService domainService)
        {
            if (ParameterSetName == "TechnicianId")
            {
                // Lookups returning null are dropped, so unknown IDs produce no output rather than
                // null entries.
                return from x in TechnicianId.Select(domainService.GetTechnicianById) where x != null select x;
            }
           
            // Offset is not range-checked here; any int is passed on in the search info.
            var searchInfo = this.GetSearchInfo();
            return domainService.GetTechnicians(searchInfo);
        }

    }
}
