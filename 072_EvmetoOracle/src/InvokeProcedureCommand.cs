using System.Management.Automation;
using Evmeto.Oracle.Domain;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle
{
    /// <summary>
    /// Implements the Invoke-OracleProcedure cmdlet.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "OracleProcedure")]
    [OutputType(typeof(PSObject))]
    public class InvokeProcedureCommand : OracleCommandBase
    {
        /// <summary>
        /// Gets or sets the name of the procedure.
        /// </summary>
        /// <value>
        /// The name of the procedure.
        /// </value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ProcedureName { get; set; }

        /// <summary>
        /// Gets or sets the input values.
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public System.Collections.Hashtable Values { get; set; }

        /// <summary>
        /// For each unprocessed record, do the following:
        /// * Validate the license (throws exception if license is invalid or missing).
        /// * Create a database gateway.
        /// * Get the procedure information (the parameters) for this procedure.
        /// * List and convert the input values using the name/value pairs.
        /// * Invoke the procedure and write the output values to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked first, so an invalid key stops the call before the procedure
            // metadata is read.
            ValidateLicense();

            var gateway = CreateDatabaseGateway();
            // The procedure's parameter list is fetched so that input names can be matched and
            // values converted to the provider types.
            var procedureInfo = gateway.GetProcedureInfo(ProcedureName);
            // When Values is omitted this gives an empty dictionary, and a name that matches no
            // procedure parameter throws.
            var inputValues = ListProcedureValues(procedureInfo, Values);
            var outputValues = gateway.InvokeProcedure(procedureInfo, inputValues);

            // The output values are written as one object rather than enumerated.
            WriteObject(outputValues);
        }
    }
}
