namespace Evmeto.SqlServer.Commands
{
    using System;
    using System.Management.Automation;
    using Evmeto.SqlServer.CustomAppDomain;

    /// <summary>
    /// Retrieve number of rows in this database table, either all rows or rows that match filters/grouping by distinct criteria.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SqlRowCount", DefaultParameterSetName = "Default")]
    [OutputType(typeof(long), typeof(long[]))]
    public class GetRowCountCommand : SqlServerCommandBase
    {
        private PSObject[] _filters;

        /// <summary>
        /// Gets or sets a value indicating whether to enable distinct matching.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "GroupBy", Mandatory = false)]
        public SwitchParameter Distinct { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use encryption on the connection string.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "GroupBy", Mandatory = false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Gets or sets optional predicate filters to constrain results.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "GroupBy", Mandatory = false)]
        [AllowEmptyCollection]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "OK")]
        public PSObject[] Filters { get => this._filters ?? Array.Empty<PSObject>(); set => this._filters = value; }

        /// <summary>
        /// Gets or sets a group by definition.  Note: if this property is specified, the output will be a group object enumerating counts for each group, rather than a single row count.
        /// </summary>
        [Parameter(ParameterSetName = "GroupBy", Mandatory = true)]
        public string GroupBy { get; set; }

        /// <summary>
        /// Gets or sets the name of the database table to count from.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "GroupBy", Mandatory = true)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1721:Property names should not match get methods", Justification = "OK")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the column name for rowcount.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "GroupBy", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ColumnName { get; set; } = "*";

        /// <summary>
        /// Virtual method for deriving class.
        /// </summary>
        protected override void ProcessCmd()
        {
            var databaseSettings = this.CreateDatabaseSettings(this.EnableEncryption);
            var filters = this.ParseFilters(this.Filters);
            var processor = CommandProcessorFactory.CreateCommandProcessor<GetRowCountCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, this.CommandTimeout)
                .WithFilters(filters)
                .WithTableName(this.TableName)
                .WithDistinct(this.Distinct)
                .WithColumnName(this.ColumnName)
                .WithGroupBy(this.GroupBy);

            try
            {
                // The set name is compared as a literal, so it must match the attribute strings
                // exactly.
                if (this.ParameterSetName == "GroupBy")
                {
                    var result = processor.ProcessGroupedRowCountCmd();
                    // Enumerating writes each group's count as a separate pipeline item.
                    this.WriteObject(result, true);
                }
                else
                {
                    var result = processor.ProcessRowCountCmd();
                    // A single long is written without enumeration.
                    this.WriteObject(result, false);
                }
            }
            finally
            {
                // The app domain is unloaded even when counting fails.
                UnloadAppDomain(processor.AppDomain);
            }
        }
    }
}
