namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Collections;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// This class contains the implementation for the Invoke-SqlProcedure cmdlet, which is used to invoke stored procedures on SQL databases.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "SqlProcedure", DefaultParameterSetName = "ExecuteQuery")]
    [OutputType(typeof(PSObject), ParameterSetName = new[] { "ExecuteQuery" })]
    [OutputType(typeof(object), ParameterSetName = new[] { "ExecuteScaler" })]
    [OutputType(typeof(PSObject), ParameterSetName = new[] { "ExecuteNonQuery" })]
    public class InvokeProcedureCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Gets or sets the name of the stored procedure to invoke.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string ProcedureName { get; set; }

        /// <summary>
        /// Gets or sets the values obtained from the argument hashtable (or generated from the values.. @key/value pair).
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to execute a query and return a fully populated result set back to the caller.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteQuery")]
        public SwitchParameter ExecuteQuery { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to execute a scaler call and return a single value result as the output.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteScaler")]
        public SwitchParameter ExecuteScaler { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to execute a query and return the count of rows affected by the action.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "ExecuteNonQuery")]
        public SwitchParameter ExecuteNonQuery { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use encryption on the connection string.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <inheritdoc/>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(this.EnableEncryption);
            var processor = CommandProcessorFactory.CreateCommandProcessor<InvokeProcedureCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithProcedureName(this.ProcedureName)
                .WithValues(this.Values);

            try
            {
                // The same set name drives both the kind of execution and how the result is
                // written below.
                var result = processor.ProcessCmd(this.ParameterSetName);

                switch (this.ParameterSetName)
                {
                    case "ExecuteNonQuery":
                    case "ExecuteScaler":
                        // A scalar or affected-count result is written as one object.
                        this.WriteObject(result);
                        break;
                    default:
                        // Query results are enumerated so that each row becomes its own pipeline
                        // object.
                        this.WriteObject(result, true);
                        break;
                }
            }
            finally
            {
                // Unload happens after writing, and the query rows were already listed inside the
                // app domain.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
