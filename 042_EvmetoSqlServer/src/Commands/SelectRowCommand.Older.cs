namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// This class contains the implementation for the Select-SqlRow cmdlet, which is used to read rows from SQL databases.
    /// </summary>
    [Cmdlet(VerbsCommon.Select, "SqlRow")]
    [Alias("Select-SqlRows")]
    [OutputType(typeof(PSObject))]
    public class SelectRowCommand : SqlServerCommandBase
    {
        private PSObject[] _filters;

        /// <summary>
        /// Gets or sets a value indicating whether to use encryption on the connection string.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Gets or sets a filters hashtable to constrain the query.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        [AllowEmptyCollection]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "OK")]
        public PSObject[] Filters { get => this._filters ?? Array.Empty<PSObject>(); set => this._filters = value; }

        /// <summary>
        /// Gets or sets a value indicating whether to order in descending sequence.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Gets or sets row number to fetch next.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        public int? FetchNext { get; set; }

        /// <summary>
        /// Gets or sets number of rows from tope of table to omit result for.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the column to sort by.  Table must include column name unless using group by.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        public string OrderBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to evaluate the top-n predicate as a percent rather than count or rows.
        /// </summary>
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        public SwitchParameter Percent { get; set; }

        /// <summary>
        /// Gets or sets the name of the database table to interact with, or interrogate with a query.
        /// </summary>
        [Parameter(ParameterSetName = "Offset", Mandatory = false)]
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the top-n rows to fetch from the table.
        /// </summary>
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public int Top { get; set; }

        /// <summary>
        /// Gets or sets a value including ties in the relevant top-n predicate.
        /// </summary>
        [Parameter(ParameterSetName = "Top", Mandatory = false)]
        public SwitchParameter WithTies { get; set; }

        /// <inheritdoc/>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(this.EnableEncryption);
            var filters = this.ParseFilters(this.Filters);
            var processor = CommandProcessorFactory.CreateCommandProcessor<SelectRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithFilters(filters)
                .WithDescending(this.Descending)
                .WithFetchNext(this.FetchNext)
                .WithOffset(this.Offset)
                .WithOrderBy(this.OrderBy)
                .WithPercent(this.Percent)
                .WithTableName(this.TableName)
                .WithTop(this.Top)
                .WithTies(this.WithTies);

            try
            {
                // With no set-specific parameter bound the set name may not match either set, and
                // then no paging is applied.
                var result = processor.ProcessCmd(this.ParameterSetName);
                // Each selected row is written as its own object.
                this.WriteObject(result, true);
            }
            finally
            {
                // Unloading runs after all rows are written, since they were already listed.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
