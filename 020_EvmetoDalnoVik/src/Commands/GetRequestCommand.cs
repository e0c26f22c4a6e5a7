/*
 * Reads requests from the service and writes each one as a PSObject shaped by the provider's
 * request outputs. ProcessRecord checks the licence, builds a service and provider, then branches
 * on the parameter set. Request numbers and ids are fetched one at a time. The filter and default
 * sets build a single GetParams query carrying a row limit, a field list, optional server-side
 * filters and an optional sort. RequestNumber takes pipeline input, so ProcessRecord runs once per
 * piped value and builds a new service each time.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.DalnoVik.Extensions;
using ExceptionFactory = Evmeto.DalnoVik.Exceptions.ExceptionFactory;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using System.Management.Automation;

namespace Evmeto.DalnoVik.Commands
{
    /// <summary>
    /// Registered as Get-DalnoVikRequest. It emits one PSObject per record, shaped by the
    /// provider's output list.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "DalnoVikRequest")]
    [OutputType(typeof(PSObject))]
    public class GetRequestCommand : DalnoVikCommandBase
    {
        /// <summary>
        /// Row cap used by the Default and ByFilter sets when -Limit is not given.
        /// </summary>
        public const int LimitDefault = 1000;

        /// <summary>
        /// Binding by property name plus the alias lets piped objects bind here when their property
        /// is named either RequestNumber or "Request Number".
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ByRequestNumber", ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [Alias("Request Number")]
        [ValidateNotNull]
        public string[] RequestNumber { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ByRequestId")]
        [ValidateNotNull]
        public long[] RequestId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "ByFilter")]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Only the Default and ByFilter sets take Limit; lookups by number or id ignore it.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ByFilter")]
        public int Limit { get; set; } = LimitDefault;

        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ByFilter")]
        public SwitchParameter Descending { get; set; } = false;

        /// <summary>
        /// Resolved to a full field name through the metadata before it is sent as the sort field.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ByFilter")]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// Comma-separated field names, resolved one by one in GetFieldNames.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ByFilter")]
        [ValidateNotNullOrEmpty]
        public string Fields { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var svc = new DalnoVikService(ServiceConfig);
            var provider = new DalnoVikProvider(svc);
            IList<OutputInfo> outputs = provider.GetRequestOutputs;
            DalnoVikMetadata metadata = provider.Metadata;

            // The default branch handles the "Default" set and also any set name not matched
            // above.
            switch (ParameterSetName)
            {
                case Strings.ParameterSets.ByRequestNumber:
                    GetRequest(svc, outputs, RequestNumber);
                    break;
                case Strings.ParameterSets.ByRequestId:
                    GetRequest(svc, outputs, RequestId);
                    break;
                case Strings.ParameterSets.ByFilter:
                    GetRequests(svc, outputs, metadata, Filters);
                    break;
                default:
                    GetRequests(svc, outputs, metadata);
                    break;
            }
        }

        private void GetRequest(IDalnoVikService service, IList<OutputInfo> outputs, IEnumerable<string> requestNumbers)
        {
            foreach (string reqNum in requestNumbers)
            {
                // Lookup by number sends no field list, unlike lookup by id, which sends every
                // output field.
                IDictionary<string, object> record = service.GetRequest(reqNum);
                WriteObject(ToPsObject(record, outputs));
            }
        }

        private void GetRequest(IDalnoVikService service, IList<OutputInfo> outputs, IEnumerable<long> requestIds)
        {
            foreach (long requestId in requestIds)
            {
                // The field list is rebuilt from the outputs for each id; it is the same list on
                // every pass.
                IDictionary<string, object> record = service.GetRequest(requestId, GetFieldNames(outputs));
                WriteObject(ToPsObject(record, outputs));
            }
        }

        private void GetRequests(IDalnoVikService service, IList<OutputInfo> outputs, DalnoVikMetadata metadata, PSObject[] filters = null)
        {
            var getParams = new GetParams()
            {
                MaxRows = Limit,
                Fields = Fields.IsNullOrEmpty() ? GetFieldNames(outputs) : GetFieldNames(Strings.GetDalnoVikRequest, Fields, metadata)
            };

            // The Default set passes no filters, so the query has no Filters in that case.
            if (!filters.IsNullOrEmpty())
            {
                getParams.Filters = BuildDalnoVikFilters(Strings.GetDalnoVikRequest, filters, metadata);
            }

            if (!OrderBy.IsNullOrEmpty())
            {
                getParams.SortField = GetFullName(Strings.GetDalnoVikRequest, OrderBy, metadata);
                // Descending is applied only with a sort field, so -Descending without -OrderBy
                // has no effect.
                getParams.Descending = Descending;
            }

            IList<Dictionary<string, object>> records = service.GetRequests(getParams).Records;
            // enumerateCollection writes each record as its own pipeline object; the Select is
            // lazy, so each record is converted as it is written.
            WriteObject(records.Select(record => ToPsObject(record, outputs)), enumerateCollection: true);
        }
    }
}
