using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Implements the Insert-OracleRow cmdlet.
    /// </summary>
    [Cmdlet("Insert", "OracleRow")]
    [OutputType(typeof(object))]
    public class InsertRowCommand : OracleCommandBase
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
        /// For each unprocessed record, do the following:
        /// * Validate the license (throws exception if license is invalid or missing).
        /// * Create a database gateway.
        /// * Get the schema table (the columns) for this table, if the table does not exist an exception is thrown.
        /// * List and convert the column values using the name/value pairs.
        /// * Insert the column values and write the result to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is validated on every record, before the gateway is built.
            ValidateLicense();

            var gateway = CreateDatabaseGateway();
            // Column names in Values are checked against this schema, so an unknown table or
            // column fails before the insert.
            var schemaTable = gateway.GetSchemaTable(TableName);
            // Values that cannot be converted, or a null for a non-nullable column, throw here,
            // and nothing is inserted.
            var columnValues = ListColumnValues(schemaTable, Values);
            var outputValue = gateway.InsertInto(TableName).Values(columnValues).Execute();

            // Whatever the insert returns is written as a single object.
            WriteObject(outputValue);
        }
    }
}
