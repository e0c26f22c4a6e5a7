/*
 * Cmdlet that writes the number of records in a table, forming the query by parameter set: none, a
 * raw encoded query string, or filter objects turned into an encoded query. Each path ends in the
 * table client's GetRecordCount with the resulting string.
 */
using Evmeto.ServiceNow.Domain;
using System.Management.Automation;

namespace Evmeto.ServiceNow.Commands
{
    [Cmdlet(VerbsCommon.Get, "ServiceNowRecordCount", DefaultParameterSetName = "Default")]
    [OutputType(typeof(int))]
    public class GetRecordCountCommand : ServiceNowCommandBase
    {
        [Parameter(ParameterSetName = "Filters", Mandatory = true)]
        [Parameter(ParameterSetName = "Query", Mandatory = true)]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        [Parameter(ParameterSetName = "Filters", Mandatory = true)]
        [ValidateNotNull]
        public PSObject[] Filters { get; set; }

        [Parameter(ParameterSetName = "Query", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Query { get; set; } = string.Empty;


        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            ValidateLicense();
            // The Default set, and any name not matched here, falls to the default branch and
            // counts with no query.
            switch (ParameterSetName)
            {
                case "Filters":
                    ExecuteFilters();
                    break;
                case "Query":
                    ExecuteQuery();
                    break;
                default:
                    ExecuteDefault();
                    break;
            }

        }

        private void ExecuteQuery()
        {
            var count = GetServiceNowTableClient(TableName).GetRecordCount(Query);
            WriteObject(count);
        }
        private void ExecuteDefault()
        {
            // Passes an empty query string, the same call the Query set makes but without any
            // conditions text.
            var count = GetServiceNowTableClient(TableName).GetRecordCount(string.Empty);
            WriteObject(count);
        }

        private void ExecuteFilters()
        {
            // The mapper is constructed with a null argument, and only BuildEncodedQuery is used
            // from it, turning all filter objects into one encoded query string.
            var queryBuilder = new ServiceNowRuntimeMapper(null);
            var query = queryBuilder.BuildEncodedQuery(Filters);
            var count = GetServiceNowTableClient(TableName).GetRecordCount(query);
            WriteObject(count);
        }
    }
}
