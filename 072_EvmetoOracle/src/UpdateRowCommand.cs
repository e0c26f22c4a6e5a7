using System.Linq;
using System.Management.Automation;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Implements the Update-OracleRow cmdlet.
    /// </summary>
    /// <seealso cref="InsertRowCommand" />
    [Cmdlet(VerbsData.Update, "OracleRow")]
    [OutputType(typeof(int))]
    public class UpdateRowCommand : OracleCommandBase
    {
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
        /// Gets or sets the column values.
        /// </summary>
        /// <remarks>
        /// Takes the format of Column1="Value1";Column2="Value2";Column3=Value3
        /// </remarks>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public System.Collections.Hashtable? Values { get; set; }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        [Parameter(Mandatory = false)]
        [AllowEmptyCollection]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// For each unprocessed record, do the following:
        /// * Validate the license (throws exception if license is invalid or missing).
        /// * Create a database gateway.
        /// * Get the schema table (the columns) for this table, if the table does not exist an exception is thrown.
        /// * List and convert the column values using the name/value pairs.
        /// * Parse the filter(s).
        /// * Update the row(s) that satisfy the filter.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence check runs first, and the schema lookup rejects an unknown table before
            // any update.
            ValidateLicense();

            var gateway = CreateDatabaseGateway();
            var schemaTable = gateway.GetSchemaTable(TableName);
            // Values are converted before filters are parsed, so a bad value is reported ahead of
            // a bad filter.
            var columnValues = ListColumnValues(schemaTable, Values);
            // With no filters or an empty array, the Where clause is empty and the update may
            // touch every row.
            var filters = ParseFilters(schemaTable, Filters);
            // The resulting count, or whatever Execute returns, is written as a single object.
            var outputValue = gateway.Update(TableName)
                                     .Set(columnValues)
                                     .Where(filters)
                                     .Execute();

            WriteObject(outputValue);
        }
    }
}
