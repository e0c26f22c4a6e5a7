namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Collections;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// Create a new row in a database, specifying values via hashtable.
    /// </summary>
    [Cmdlet("Insert", "SqlRow")]
    [Alias("Add-SqlRow")]
    [OutputType(typeof(object))]
    public class InsertRowCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether to use encryption on the connection string.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Gets or sets the name of the database table to interact with, or interrogate with a query.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the values obtained from the argument hashtable (or generated from the values.. @key/value pair).
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        /// <inheritdoc/>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(this.EnableEncryption);
            var processor = CommandProcessorFactory.CreateCommandProcessor<InsertRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithTableName(this.TableName)
                .WithValues(this.Values);

            try
            {
                var result = processor.ProcessCmd();
                // The untyped insert result is written as a single object.
                this.WriteObject(result);
            }
            finally
            {
                // The app domain is unloaded even when the insert fails.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
