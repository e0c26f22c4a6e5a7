/*
 * Reads automation services by id, by name, or as a filtered, sorted and limited listing, choosing
 * the path from the parameter set name. Each path has its own helper. The id and name helpers look
 * up one service per array element and write each one as it arrives. The listing helper builds
 * options from Limit, Descending, OrderBy and Filters and enumerates the whole result.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Commands
{
    [Cmdlet(VerbsCommon.Get, "AutomationService", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceCommand : AutomationPortalCommandBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; } = Array.Empty<PSObject>();

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        [Parameter(ParameterSetName = "Id", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public int[] ServiceId { get; set; }

        /// <summary>
        /// Accepts several names at once; each is looked up separately.
        /// </summary>
        [Parameter(ParameterSetName = "Name", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNull]
        public string[] ServiceName { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = 500;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; } = "ID";

        protected override void ProcessRecordCore(Internal.DomainMapper mapper)
        {
            switch (ParameterSetName)
            {
                case "Id":
                {
                    GetServiceById(mapper);
                    break;
                }

                case "Name":
                {
                    GetServiceByName(mapper);
                    break;
                }

                // Covers the Default set; Filters, Limit, Descending and OrderBy only apply here.
                default:
                {
                    ListServices(mapper);
                    break;
                }
            }
        }

        /// <summary>
        /// One GetService call per id, so three ids mean three lookups and three output objects, in
        /// input order.
        /// </summary>
        private void GetServiceById(Internal.DomainMapper mapper)
        {
            foreach (var serviceId in ServiceId)
            {
                var result = mapper.GetService(serviceId);
                WriteObject(result);
            }
        }

        /// <summary>
        /// Works the same way as the id path but calls the name overload of GetService.
        /// </summary>
        private void GetServiceByName(Internal.DomainMapper mapper)
        {
            foreach (var serviceName in ServiceName)
            {
                var result = mapper.GetService(serviceName);
                WriteObject(result);
            }
        }

        /// <summary>
        /// Copies the Default-set parameters into the options callback; with nothing set, that
        /// means up to 500 services ordered by "ID" with Descending off and no filters.
        /// </summary>
        private void ListServices(Internal.DomainMapper mapper)
        {
            var result = mapper.ListServices(options =>
            {
                options.Limit = Limit;
                options.Descending = Descending;
                options.OrderBy = ResolveSortOrder<AutomationService>(OrderBy);
                options.Filters = Internal.FilterBuilder<AutomationService>.BuildFilters(Filters).ToList();
            });
            
            WriteObject(result, true);
        }
    }
}
