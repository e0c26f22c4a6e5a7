using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Implements the Delete-OracleRow cmdlet.
    /// </summary>
    [Cmdlet("Delete", "OracleRow")]
    [OutputType(typeof(int))]
    public class DeleteRowCommand : OracleCommandBase
    {
        /// <summary>
        /// Gets or sets the filter(s).
        /// </summary>
        [Parameter(Mandatory = false)]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }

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
        /// For each unprocessed record, do the following:
        /// * Validate the license (throws exception if license is invalid or missing).
        /// * Create a database gateway.
        /// * Get the schema table (the columns) for this table, if the table does not exist an exception is thrown.
        /// * Parse the filters.
        /// * Delete the row(s) that satisfy the filter.
        /// * Write the number of records deleted to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked before any connection settings are read, so a missing key
            // fails even when the connection details are incomplete.
            ValidateLicense();

            var gateway = CreateDatabaseGateway();
            // The schema lookup comes first because filters are parsed against the table's
            // columns, and it fails for an unknown table before any delete runs.
            var schemaTable = gateway.GetSchemaTable(TableName);
            var filters = ParseFilters(schemaTable, Filters);

            // With no filters or an empty filter array, the Where clause gets nothing to restrict
            // by, so every row in the table may be deleted.
            var numberOfRowsDeleted = gateway.DeleteFrom(TableName)
                                             .Where(filters)
                                             .Execute();

            // A single count of deleted rows is written for each record processed.
            WriteObject(numberOfRowsDeleted);
        }
    }
}
