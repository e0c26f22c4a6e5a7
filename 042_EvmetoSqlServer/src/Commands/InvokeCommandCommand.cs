namespace Evmeto.SqlServer.Commands
{
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// This class contains the implementation for the Invoke-SqlCommand cmdlet, which is used to run commands and queries against SQL databases.
    /// </summary>
    [Cmdlet(VerbsLifecycle.Invoke, "SqlCommand", DefaultParameterSetName = "ExecuteQuery")]
    [OutputType(typeof(PSObject), ParameterSetName = new[] { "ExecuteQuery" })]
    [OutputType(typeof(object), ParameterSetName = new[] { "ExecuteScaler" })]
    [OutputType(typeof(int), ParameterSetName = new[] { "ExecuteNonQuery" })]
    public class InvokeCommandCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Gets or sets a valid SQL command as a string.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [Alias("Query")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string Command { get; set; }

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

        /// <inheritdoc/>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(false);
            var processor = CommandProcessorFactory.CreateCommandProcessor<InvokeCommandCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithCommand(this.Command);

            try
            {
                // The default ExecuteQuery set also applies when no switch is given, so a command
                // returns rows unless a switch says otherwise.
                var result = processor.ProcessCmd(this.ParameterSetName);

                switch (this.ParameterSetName)
                {
                    case "ExecuteNonQuery":
                    case "ExecuteScaler":
                        this.WriteObject(result);
                        break;
                    default:
                        // Rows are enumerated to the pipeline one at a time.
                        this.WriteObject(result, true);
                        break;
                }
            }
            finally
            {
                // The app domain is freed whether or not the command threw.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
