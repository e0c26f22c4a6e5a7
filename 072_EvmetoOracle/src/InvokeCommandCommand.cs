using System.Data;
using System.Linq;
using System.Management.Automation;
using Evmeto.Oracle.Mixins;

namespace Evmeto.Oracle
{
    /// <summary>
    /// INvokes the SQL command command.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "OracleCommand", DefaultParameterSetName = "ExecuteQuery")]
    [OutputType(typeof(PSObject), ParameterSetName = new[] { "ExecuteQuery" })]
    [OutputType(typeof(object), ParameterSetName = new [] {"ExecuteScaler"})]
    [OutputType(typeof(int), ParameterSetName = new[] { "ExecuteNonQuery" })]
    public class InvokeCommandCommand : OracleCommandBase
    {
        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string? Command { get; set; }

        /// <summary>
        /// Gets or sets the execute query switch.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteQuery")]
        public SwitchParameter ExecuteQuery { get; set; }

        /// <summary>
        /// Gets or sets the execute scalar switch.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteScaler")]
        public SwitchParameter ExecuteScaler { get; set; }

        /// <summary>
        /// Gets or sets the execute non-query switch.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteNonQuery")]
        public SwitchParameter ExecuteNonQuery { get; set; }

        /// <summary>
        /// For each unprocessed record sequence, do the following:
        /// <list type="bullet">
        /// <item>
        /// <description>Validate the license (throws exception if license is invalid or missing).</description>
        /// </item>
        /// <item>
        /// <description>Based on the parameter set invoke
        /// <list type="bullet">
        /// <item>
        /// <description>Execute non-query.</description>
        /// </item>
        /// <item>
        /// <description>Execute scalar.</description>
        /// </item>
        /// <item>
        /// <description>Otherwise execute query.</description>
        /// </item>
        /// </list></description>
        /// </item>
        /// </list>
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked once per record, before the parameter set is examined.
            ValidateLicense();

            // The parameter set names are spelled "ExecuteScaler", and the case labels must match
            // that spelling exactly or the call falls through to a query.
            switch (ParameterSetName)
            {
                case "ExecuteNonQuery":
                    DoExecuteNonQuery();
                    break;

                case "ExecuteScaler":
                    DoExecuteScaler();
                    break;

                // ExecuteQuery is the default parameter set, so a call with no switch also runs
                // here.
                default:
                    DoExecuteQuery();
                    break;
            }
        }

        /// <summary>
        /// Does the execute query.
        /// </summary>
        private void DoExecuteQuery()
        {
            var gateway = CreateDatabaseGateway();
            // The command text is passed through as it stands, and each row returned is converted
            // to a PSObject.
            var dataReader = gateway.ExecuteQuery(Command);
            // The rows are projected lazily and only consumed during WriteObject.
            var psObjects = dataReader.Select(x => x.ToPsObject());

            // Passing true enumerates the collection, so each row goes down the pipeline as a
            // separate object.
            WriteObject(psObjects, true);
        }

        /// <summary>
        /// Does the execute non query.
        /// </summary>
        private void DoExecuteNonQuery()
        {
            var gateway = CreateDatabaseGateway();
            var numberOfRowsAffected = gateway.ExecuteNonQuery(Command);

            // This is the affected-row count from ExecuteNonQuery, written as a single integer.
            WriteObject(numberOfRowsAffected);
        }

        /// <summary>
        /// Does the execute scaler.
        /// </summary>
        private void DoExecuteScaler()
        {
            var gateway = CreateDatabaseGateway();
            var value = gateway.ExecuteScaler(Command);

            // The first value of the result is written as it is returned; no type is enforced.
            WriteObject(value);
        }
    }
}
