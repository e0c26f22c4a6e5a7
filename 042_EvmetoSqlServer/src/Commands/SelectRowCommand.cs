using Evmeto.IntegrationModule.Common;
using Evmeto.SqlServer.CustomAppDomain;
using System;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.SqlServer.Commands
{
    /// <summary>
    /// Selects a data row from a table in a SQL Server database using the specified filters.
    /// </summary>
    [Cmdlet("Select", "SqlRow", DefaultParameterSetName = Domain.Constants.ParameterSet.Default)]
    [Alias("Select-SqlRows", "Get-SqlRow")]
    [OutputType(typeof(PSObject))]
    public class SelectRowCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Backing field for Filters; the getter replaces null with an empty array so ParseFilters
        /// always receives a sequence, even when the caller binds $null.
        /// </summary>
        private PSObject[] _filters;

        #region Parameters

        /// <summary>
        /// Indicates whether to order the results by descending order.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Default)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        public SwitchParameter Descending { get; set; }

        /// <summary>
        /// Filter to be used in a where statement of the select query.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Default)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        [AllowEmptyCollection]
        public PSObject[] Filters
        {
            // Assigning inside the getter stores the empty array, so later reads return the same
            // instance instead of allocating a new one each time.
            get => _filters = _filters ?? Array.Empty<PSObject>();
            set => _filters = value;
        }

        /// <summary>
        /// This indicates whether to enable Always Encrypted on the database connections.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Default)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Specifies the number of rows to be returned after the offset in the data row.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset)]
        public int? FetchNext { get; set; }

        /// <summary>
        /// Name of the table in the database referenced by the database connection from
        /// which to retrieve the data row.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Default, Mandatory = true)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset, Mandatory = true)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top, Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <summary>
        /// Specifies the number of rows to be skipped in the preceding result set.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset, Mandatory = true)]
        public int Offset { get; set; }

        /// <summary>
        /// Specifies the order of the result set. Multiple columns must be separated by comma.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Default)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Offset, Mandatory = true)]
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        public string OrderBy { get; set; }

        /// <summary>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        public SwitchParameter Percent { get; set; }

        /// <summary>
        /// Specifies the number of rows to be returned from the query result set.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top, Mandatory = true)]
        public int Top { get; set; }

        /// <summary>
        /// When this is specific, additional rows that tie for the last place in the limited results set are returned.
        /// </summary>
        [Parameter(ParameterSetName = Domain.Constants.ParameterSet.Top)]
        public SwitchParameter WithTies { get; set; }

        #endregion

        #region Methods

        /// <see cref="SqlServerCommandBase.ProcessCmd" />
        protected override void ProcessCmd()
        {
            var databaseSettings = CreateDatabaseSettings(EnableEncryption);
            var filters = ParseFilters(Filters);
            // All parameters are passed regardless of the active parameter set; Offset and Top
            // read 0 when unbound, so the processor must pick which ones apply by
            // ParameterSetName.
            var commandProcessor = CommandProcessorFactory
                .CreateCommandProcessor<SelectRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, CommandTimeout)
                .WithDescending(Descending)
                .WithFetchNext(FetchNext)
                .WithFilters(filters)
                .WithOffset(Offset)
                .WithOrderBy(OrderBy)
                .WithPercent(Percent)
                .WithTableName(TableName)
                .WithTop(Top)
                .WithTies(WithTies);
            try
            {
                // The parameter set name tells the processor which SELECT shape to build: Default,
                // Offset with FetchNext, or Top with Percent and WithTies.
                var rows = commandProcessor.ProcessCmd(base.ParameterSetName);

                // Passing true enumerates the rows so each one reaches the pipeline as its own
                // object rather than as one collection.
                WriteObject(rows, true);
            }
            finally
            {
                // Runs even when the query throws, so a failing select still has its app domain
                // unloaded.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
