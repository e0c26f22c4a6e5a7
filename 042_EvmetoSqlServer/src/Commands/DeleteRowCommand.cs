namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// Remove all rows from a table that match a predicate.
    /// </summary>
    [Cmdlet("Delete", "SqlRow")]
    [Alias("Delete-SqlRows", "Remove-SqlRow")]
    [OutputType(typeof(int))]
    public class DeleteRowCommand : SqlServerCommandBase
    {
        private PSObject[] _filters;

        /// <summary>
        /// Gets or sets a switch to enable connection encryption.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Gets or sets a filters hashtable to constrain the query.
        /// </summary>
        [Parameter(Mandatory = false)]
        [AllowEmptyCollection]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "OK")]
        public PSObject[] Filters { get => this._filters ?? Array.Empty<PSObject>(); set => this._filters = value; }

        /// <summary>
        /// Gets or sets the name of the database table to filter from.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets a top predicate to use with the delete.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public int? Top { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to evaluate the top as a percent rather than a row count.
        /// </summary>
        [Parameter(Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter Percent { get; set; }

        /// <inheritdoc/>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(this.EnableEncryption);
            var filters = this.ParseFilters(this.Filters);
            // Each call creates its processor in a new app domain that is unloaded afterwards.
            var processor = CommandProcessorFactory.CreateCommandProcessor<DeleteRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithFilters(filters)
                .WithTableName(this.TableName)
                .WithTop(this.Top)
                .WithPercent(this.Percent);

            try
            {
                var result = processor.ProcessCmd();
                // The single affected-row count is written as one object.
                this.WriteObject(result);
            }
            finally
            {
                // Unloading in finally releases the app domain even when the delete throws.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
