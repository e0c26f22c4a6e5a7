using Evmeto.IntegrationModule.Common;
using Evmeto.SqlServer.CustomAppDomain;
using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.SqlServer.Commands
{
    /// <summary>
    /// Command to update row(s) within a SQLServer table
    /// </summary>
    [Cmdlet("Update", "SqlRow")]
    [Alias("Update-SqlRows", "Set-SqlRow")]
    [OutputType(typeof(int))]
    public class UpdateRowCommand : SqlServerCommandBase
    {
        /// <summary>
        /// Backing field for Filters; as in the select command, null becomes an empty array on
        /// first read.
        /// </summary>
        private PSObject[] _filters;

        #region Parameters

        /// <summary>
        /// This indicates whether to enable Always Encrypted on the database connections.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter EnableEncryption { get; set; }

        /// <summary>
        /// Filters to be used in the where statement of the update query.
        /// </summary>
        [Parameter(Mandatory = false)]
        [AllowEmptyCollection]
        public PSObject[] Filters
        {
            // An empty filter array gives an update with no WHERE filter from this command.
            get => _filters = _filters ?? Array.Empty<PSObject>();
            set => _filters = value;
        }

        /// <summary>
        /// Name of the table to be updated
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TableName { get; set; }

        /// <summary>
        /// Values to insert into the table
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        /// <summary>
        /// Specifies the number of rows to be returned from the query result set.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int? Top { get; set; }

        /// <summary>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </summary>
        [Parameter(Mandatory = false)]
        public SwitchParameter Percent { get; set; }

        #endregion

        #region Methods


        /// <see cref="SqlServerCommandBase.ProcessCmd" />
        protected override void ProcessCmd()
        {
            // Top is nullable here, so an unbound value stays null rather than reading as 0.
            var databaseSettings = CreateDatabaseSettings(EnableEncryption);
            var filters = ParseFilters(Filters);
            var commandProcessor = CommandProcessorFactory
                .CreateCommandProcessor<UpdateRowCmdProcessor>()
                .WithDatabaseSettings(databaseSettings, CommandTimeout)
                .WithFilters(filters)
                .WithTableName(TableName)
                .WithValues(Values)
                .WithTop(Top)
                .WithPercent(Percent);
            try
            {
                var rowsAffected = commandProcessor.ProcessCmd();

                // One integer, the number of rows changed, is written to the pipeline.
                WriteObject(rowsAffected);
            }
            finally
            {
                // The app domain is unloaded even when the update throws.
                UnloadAppDomain(commandProcessor.AppDomain);
            }
        }

        #endregion
    }
}
