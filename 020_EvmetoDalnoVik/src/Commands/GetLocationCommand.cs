/*
 * Implements Get-DalnoVikLocation, which either fetches locations one at a time by ID or runs one
 * list query with optional filters, ordering and a row limit. Every result is emitted as a
 * PSObject shaped by the provider's location output list. ProcessRecord validates the license,
 * creates a service and provider from ServiceConfig, and branches on the parameter set; the two
 * branches share the outputs used for conversion.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Extensions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;

using Evmeto.IntegrationModule.Common.Extensions;

using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    [OutputType(typeof(PSObject))]
    [Cmdlet(VerbsCommon.Get, "DalnoVikLocation")]
    public class GetLocationCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Fallback row cap that GetLocations copies into GetParams.MaxRows when Limit is left
        /// unset.
        /// </summary>
        public const int LimitDefault = 1000;

        [Alias("Location ID")]
        [Parameter(ParameterSetName = "ByLocationId", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] LocationId { get; set; }

        [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// No bounds check is applied, so 0 or negative values reach MaxRows unchanged.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public int Limit { get; set; } = LimitDefault;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        [ValidateNotNullOrEmpty()]
        public string OrderBy { get; set; }

        /// <summary>
        /// Has effect only together with OrderBy; it is set on the query only inside the OrderBy
        /// branch.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public SwitchParameter Descending { get; set; } = false;

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // Service and provider are rebuilt on every ProcessRecord call, once per pipeline
            // item.
            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);

            var outputs = provider.GetLocationOutputs;
            var metadata = provider.Metadata;

            // Anything other than ByLocationId, whether Default or ByFilter, takes the list-query
            // path.
            if (ParameterSetName == "ByLocationId")
            {
                GetLocation(service, outputs);
            }
            else
            {
                GetLocations(service, outputs, metadata);
            }
        }

        private void GetLocation(IDalnoVikService service, IList<OutputInfo> outputs)
        {
            // Issues one GetLocation call per ID and writes each result immediately; a failing
            // call leaves the remaining IDs unprocessed.
            foreach (var locationId in LocationId)
            {
                var location = service.GetLocation(locationId);

                WriteObject(ToPsObject(location, outputs));
            }
        }

        private void GetLocations(IDalnoVikService service, IList<OutputInfo> outputs, DalnoVikMetadata metadata)
        {
            var getParams = new GetParams
            {
                MaxRows = Limit,
                Fields = GetFieldNames(outputs)
            };

            // Filters is null outside the ByFilter set, so only that set adds filter conditions.
            if (!Filters.IsNullOrEmpty())
            {
                getParams.Filters = BuildDalnoVikFilters("Get-DalnoVikLocation", Filters, metadata);
            }

            if (!OrderBy.IsNullOrEmpty())
            {
                getParams.SortField = GetFullName("Get-DalnoVikLocation", OrderBy, metadata);
                getParams.Descending = Descending;
            }

            var records = service.GetLocations(getParams).Records;

            // Enumerates the records so each one is written separately, with ToPsObject applied as
            // the sequence is consumed.
            WriteObject(records.Select(record => ToPsObject(record, outputs)), true);
        }
    }
}
