namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Collections;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// This class contains the implementation for the Update-SqlRow cmdlet, which is used to update rows in SQL databases.
    /// </summary>
    [Cmdlet(VerbsData.Update, "SqlRow")]
    [Alias("Invoke-SqlUpdate")]
    [OutputType(typeof(int))]
    public class UpdateRowCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether to use encryption on the connection string.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Gets or sets a filters hashtable to constrain the query.  This hashtable should contain primary key fields in order to avoid multiple-matches.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "OK")]
        public PSObject[] Filters { get; set; }

        /// <summary>
        /// Gets or sets the name of the database table to interact with, or interrogate with a query.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets a top predicate to use with the update.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int? Top { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to evaluate the top as a percent rather than a row count.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Percent { get; set; }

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
            var filters = this.ParseFilters(this.Filters);
            var processor = CommandProcessorFactory.CreateCommandProcessor<UpdateRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithFilters(filters)
                .WithTableName(this.TableName)
                .WithTop(this.Top)
                .WithPercent(this.Percent)
                .WithValues(this.Values);

            try
            {
                var result = processor.ProcessCmd();
                // The affected-row count is written as one int.
                this.WriteObject(result);
            }
            finally
            {
                // The app domain is unloaded whether the update succeeds or throws.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
