/*
 * Reads records from a ServiceNow table and writes each one as a PSObject. The parameter set
 * selects the source: an encoded query string, filter objects converted into an encoded query, a
 * list of sys_ids fetched one at a time, or an unfiltered page. Every path deserialises the Fields
 * JSON into a ServiceNowRuntimeMapper. The mapper resolves the OrderBy label to a field element
 * and converts raw records into PSObjects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceNow.Domain;
using Evmeto.ServiceNow.Extensions;
using Newtonsoft.Json;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceNowRecord", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetRecordCommand : ServiceNowCommandBase
    {
        [Parameter(Mandatory = true, ParameterSetName = "Filters")]
        [Parameter(Mandatory = true, ParameterSetName = "Query")]
        [Parameter(Mandatory = true, ParameterSetName = "SysID")]
        [Parameter(Mandatory = true, ParameterSetName = "Default")]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <summary>
        /// An empty array is accepted but does not count as a filter; ProcessRecord sends it to the
        /// unfiltered default branch.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "Filters")]
        [ValidateNotNull]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "Query")]
        [ValidateNotNull]
        [AllowEmptyString]
        public string Query { get; set; } = string.Empty;

        /// <summary>
        /// Because SysId takes pipeline input, ProcessRecord runs once for each piped value or
        /// bound array.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true, ParameterSetName = "SysID")]
        [ValidateNotNullOrEmpty]
        public string[] SysId { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// JSON list of ServiceNowField definitions that the mapper uses to translate labels and to
        /// shape output objects.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "SysID")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public string Fields { get; set; } = string.Empty;

        /// <summary>
        /// Limit and Offset page the results; with the defaults, records 0 to 249 come back.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int Limit { get; set; } = DefaultLimit;

        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public int Offset { get; set; }

        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public string OrderBy { get; set; }

        /// <summary>
        /// Passed negated to the client, so by default display values are requested and
        /// -ActualValues asks for raw stored values.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Filters")]
        [Parameter(Mandatory = false, ParameterSetName = "Query")]
        [Parameter(Mandatory = false, ParameterSetName = "SysID")]
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        public SwitchParameter ActualValues { get; set; }

        public const int DefaultLimit = 250;

        protected override void ProcessRecord()
        {
            ValidateLicense();

            switch (ParameterSetName)
            {
                case "Query":
                    ExecuteQuery();
                    break;

                // Applies only when Filters has at least one element; a null or empty array falls
                // through to ExecuteNone.
                case "Filters" when Filters?.Any() ?? false:
                    ExecuteFilters();
                    break;

                case "SysID":
                    ExecuteSysId();
                    break;

                default:
                    ExecuteNone();
                    break;
            }
        }
        
        private void ExecuteNone()
        {
            List<ServiceNowField> serviceNowFields = JsonConvert.DeserializeObject<List<ServiceNowField>>(Fields);
            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(serviceNowFields);

            // The boolean result is ignored. When the OrderBy label matches no known field,
            // element ends up null and the request carries no sort field.
            mapper.TryGetFieldInfoFromLabel(OrderBy, out ServiceNowField fieldInfo);
            var element = fieldInfo?.Element;

            // An empty query string returns records unfiltered, paged by Offset and Limit.
            var results = GetServiceNowTableClient(TableName).GetRecords(
                string.Empty,
                Offset,
                Limit,
                element,
                Ascending,
                !ActualValues);

            // Passing true enumerates the sequence, so each record reaches the pipeline as its own
            // object.
            WriteObject(results.Select(x => mapper.ToPsObject(TableName, x)), true);
        }

        private void ExecuteQuery()
        {
            List<ServiceNowField> serviceNowFields = JsonConvert.DeserializeObject<List<ServiceNowField>>(Fields);
            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(serviceNowFields);

            mapper.TryGetFieldInfoFromLabel(OrderBy, out ServiceNowField fieldInfo);
            var element = fieldInfo?.Element;

            var query = Query;
            var results = GetServiceNowTableClient(TableName).GetRecords(
                query,
                Offset,
                Limit,
                element,
                Ascending,
                !ActualValues);

            WriteObject(results.Select(x => mapper.ToPsObject(TableName, x)), true);
        }

        private void ExecuteFilters()
        {
            List<ServiceNowField> serviceNowFields = JsonConvert.DeserializeObject<List<ServiceNowField>>(Fields);
            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(serviceNowFields);

            mapper.TryGetFieldInfoFromLabel(OrderBy, out ServiceNowField fieldInfo);
            var element = fieldInfo?.Element;

            // The mapper turns the filter objects into a ServiceNow encoded query string,
            // translating labels through the same field list.
            var query = mapper.BuildEncodedQuery(Filters);
            var results = GetServiceNowTableClient(TableName).GetRecords(
                query,
                Offset,
                Limit,
                element,
                Ascending,
                !ActualValues);

            WriteObject(results.Select(x => mapper.ToPsObject(TableName, x)), true);
        }

        private void ExecuteSysId()
        {
            List<ServiceNowField> serviceNowFields = JsonConvert.DeserializeObject<List<ServiceNowField>>(Fields);
            ServiceNowRuntimeMapper mapper = new ServiceNowRuntimeMapper(serviceNowFields);

            var client = GetServiceNowTableClient(TableName);

            // Each sys_id costs one request. A null result is skipped without an error, so the
            // output can hold fewer objects than the input.
            foreach (var sysId in SysId)
            {
                var record = client.GetRecord(sysId, !ActualValues);

                if (record != null)
                {
                    WriteObject(mapper.ToPsObject(TableName, record));
                }
            }
        }
    }
}
