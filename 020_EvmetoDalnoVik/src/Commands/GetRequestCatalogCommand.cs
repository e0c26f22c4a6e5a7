/*
 * Implements Get-DalnoVikRequestCatalog, which either fetches request catalogs one at a time by ID
 * or runs one list query with optional filters, ordering and a row cap. It writes each catalog as
 * a PSObject built from the provider's request-catalog output list. Unlike the other Get commands
 * here, ProcessRecord passes the IDs and filters into the helpers as arguments, and the Default
 * set calls the list helper with no filters at all.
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
    [Cmdlet(VerbsCommon.Get, "DalnoVikRequestCatalog")]
    public class GetRequestCatalogCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Default for Limit; the value becomes GetParams.MaxRows in GetRequestCatalogs.
        /// </summary>
        public const int LimitDefault = 1000;

        [Alias("Catalog ID")]
        [Parameter(ParameterSetName = "ByCatalogId", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] CatalogId { get; set; }

        [Parameter(ParameterSetName = "ByFilter", Mandatory = true)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Not range-checked, so 0 or negatives are sent as MaxRows without change.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public int Limit { get; set; } = LimitDefault;

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        [ValidateNotNullOrEmpty()]
        public string OrderBy { get; set; }

        /// <summary>
        /// Only copied into the query when OrderBy is also supplied.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ByFilter", Mandatory = false)]
        public SwitchParameter Descending { get; set; } = false;

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // A new service and provider are built for each ProcessRecord call, so every piped
            // catalog ID gets its own instances.
            var service = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(service);

            var outputs = provider.GetRequestCatalogOutputs;
            var metadata = provider.Metadata;

            // Three-way dispatch: ByCatalogId does per-ID lookups, ByFilter passes Filters
            // explicitly, and any other set name (the Default set) lists catalogs with the filters
            // argument left null.
            switch (ParameterSetName)
            {
                case "ByCatalogId":
                    GetRequestCatalog(service, outputs, CatalogId);
                    break;
                case "ByFilter":
                    GetRequestCatalogs(service, outputs, metadata, Filters);
                    break;
                default:
                    GetRequestCatalogs(service, outputs, metadata);
                    break;
            }
        }

        private void GetRequestCatalog(IDalnoVikService service, IList<OutputInfo> outputs, IEnumerable<long> catalogIds)
        {
            // One service call and one written object per ID; an exception from the service ends
            // the loop early.
            foreach (var catalogId in catalogIds)
            {
                var requestCatalog = service.GetRequestCatalog(catalogId);

                WriteObject(ToPsObject(requestCatalog, outputs));
            }
        }

        /// <summary>
        /// The filters argument defaults to null, and the IsNullOrEmpty check below leaves
        /// GetParams.Filters unset in that case.
        /// </summary>
        private void GetRequestCatalogs(IDalnoVikService service, IList<OutputInfo> outputs, DalnoVikMetadata metadata, PSObject[] filters = null)
        {
            var getParams = new GetParams
            {
                MaxRows = Limit,
                Fields = GetFieldNames(outputs)
            };

            if (!filters.IsNullOrEmpty())
            {
                getParams.Filters = BuildDalnoVikFilters("Get-DalnoVikRequestCatalog", filters, metadata);
            }

            // OrderBy is read from the cmdlet property rather than passed in, so it applies on
            // both list paths.
            if (!OrderBy.IsNullOrEmpty())
            {
                getParams.SortField = GetFullName("Get-DalnoVikRequestCatalog", OrderBy, metadata);
                getParams.Descending = Descending;
            }

            var records = service.GetRequestCatalogs(getParams).Records;

            // With true, each catalog record is written as a separate object and converted only as
            // it is enumerated.
            WriteObject(records.Select(record => ToPsObject(record, outputs)), true);
        }
    }
}
