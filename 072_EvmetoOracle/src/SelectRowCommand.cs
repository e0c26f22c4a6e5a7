using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.Oracle.Domain;
using Evmeto.Oracle.Mixins;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Implements the Select-OracleRow cmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Select, "OracleRow")]
    [OutputType(typeof(PSObject))]
    public class SelectRowCommand : OracleCommandBase
    {
        /// <summary>
        /// Gets or sets the descending switch.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Gets or sets the filter(s).
        /// </summary>
        [Parameter(Mandatory = false)]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Gets or sets the name of the column(s) used for sorting.
        /// </summary>
        /// <value>
        /// The name of the column used for sorting. Only one column is expected.
        /// </value>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string? OrderBy { get; set; }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string? TableName { get; set; }

        /// <summary>
        /// Gets or sets the WITH TIES switch.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter WithTies { get; set; } = false;

        /// <summary>
        /// Gets or sets the pCT switch.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Percent { get; set; } = false;

        /// <summary>
        /// Gets or sets the top N records.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int Top { get; set; }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int Offset { get; set; }

        /// <summary>
        /// For each unprocessed record, do the following:
        /// * Validate the license (throws exception if license is invalid or missing).
        /// * Create a database gateway.
        /// * Get the schema table (the columns) for this table, if the table does not exist an exception is thrown.
        /// * Parse the filters.
        /// * Select the row(s) that satisfy the filter.
        /// * Write the result set to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked first; the schema lookup then rejects an unknown table before
            // any query is built.
            ValidateLicense();

            var gateway = CreateDatabaseGateway();
            var schemaTable = gateway.GetSchemaTable(TableName);
            // Filters may be null because the parameter is optional; the parser receives it as it
            // stands.
            var filters = ParseFilters(schemaTable, Filters);

            // Top and Offset default to 0 when not supplied. The builder decides whether 0 means
            // no limit.
            var psObjects = gateway.SelectFrom(TableName)
                                   .Top(Top)
                                   .Offset(Offset)
                                   .WithTies(WithTies)
                                   .Percent(Percent)
                                   .OrderBy(OrderBy)
                                   .Descending(Descending)
                                   .Where(filters)
                                   .Execute();

            // The result set is enumerated so that each row goes down the pipeline separately.
            WriteObject(psObjects, true);
        }
    }
}
