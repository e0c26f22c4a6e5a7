using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    /// <summary>
    /// The operations on one table: the command text comes from the pack's builders, the values of
    /// inputs and filters go in as parameters, and the database gateway runs the command.
    /// </summary>
    internal class TableGateway : ITableGateway
    {
        private readonly IDatabaseGateway _database;
        private readonly SchemaTable _table;

        public TableGateway(IDatabaseGateway database, SchemaTable table)
        {
            _database = database;
            _table = table;
        }

        public string Insert(IInputCollection inputs)
        {
            var commandText = CommandTextBuilder.InsertInto(_table).Values(inputs).Build();
            // Insert binds no filters; only inputs that name a column of the table become
            // parameters.
            var identity = _database.ExecuteScaler(command => Configure(command, commandText, inputs, Enumerable.Empty<IFilterCriteria>()));
            // A null or DBNull result gives null. Otherwise the result is formatted in the
            // invariant culture, so 1.5 becomes "1.5" whatever the thread's culture.
            return identity == null || identity == DBNull.Value ? null : Convert.ToString(identity, CultureInfo.InvariantCulture);
        }

        public IEnumerable<IDataRecord> SelectRecords(IInputCollection inputs, IFilterCollection filters, Action<ISelectCommandBuilder> configure)
        {
            var builder = new SelectCommandTextBuilder(_table);
            AddFilters(builder, filters);
            configure(builder);
            return _database.ExecuteQuery(command => Configure(command, builder));
        }

        public int UpdateRecords(IInputCollection inputs, IFilterCollection filters)
        {
            // Inputs that name no column are ignored. If none of them names a column, this throws
            // before any command is sent.
            if (!_table.Columns.Any(column => inputs.Contains(column.ColumnName)))
                throw ExceptionFactory.NoInputsForUpdateException();

            var commandText = CommandTextBuilder.Update(_table).Set(inputs).Where(filters).Build();
            return _database.ExecuteNonQuery(command => Configure(command, commandText, inputs, filters));
        }

        public IMonitorBuilder CreateMonitorBuilder()
        {
            return new MonitorBuilder(_table);
        }

        /// <summary>
        /// Selects the rows that match the filters and sets the inputs' values on them, by their
        /// identity, so that a row is reported once.
        /// </summary>
        public IEnumerable<IDataRecord> MonitorRecords(IInputCollection inputs, IFilterCollection filters, IMonitorBuilder monitor)
        {
            // Without an identity column, rows cannot be marked, so this throws before anything is
            // queried.
            var identityColumn = _table.IdentityColumn ?? throw ExceptionFactory.MissingIdentityColumnException(_table.QualifiedTableName);
            var select = (MonitorBuilder)monitor;
            AddFilters(select, filters);

            // Three steps: the identity of each row, the select command, and the update command
            // built from the identities the select returned.
            return _database.ExecuteMonitor(
                row => row[identityColumn.ColumnName],
                command => Configure(command, select),
                (command, identities) =>
                {
                    var update = new UpdateMonitorCommandBuilder(_table);
                    foreach (var input in inputs)
                        update.Values[input.Key] = input.Value;
                    foreach (var identity in identities)
                        update.Identities.Add(identity);
                    Configure(command, update);
                });
        }

        public string GetIdentityColumn()
        {
            return _table.IdentityColumn?.ColumnName;
        }

        public int DeleteRecords(IFilterCollection filters)
        {
            var commandText = CommandTextBuilder.DeleteFrom(_table).Where(filters).Build();
            // Inputs are null, so no column parameters are bound; only the filters become
            // parameters.
            return _database.ExecuteNonQuery(command => Configure(command, commandText, null, filters));
        }

        private static void AddFilters(CommandTextBuilderBase builder, IFilterCollection filters)
        {
            foreach (var filter in filters)
                builder.Filters.Add(filter);
        }

        private static void Configure(ICommandBuilder command, CommandTextBuilderBase builder)
        {
            command.CommandText = builder.Build();
            command.ConfigureParameters(builder.AddParameters);
        }

        private void Configure(ICommandBuilder command, string commandText, IInputCollection inputs, IEnumerable<IFilterCriteria> filters)
        {
            command.CommandText = commandText;
            // Only inputs that name a table column are bound, and null inputs give no columns. The
            // value lambda therefore never runs on null inputs.
            var columns = inputs == null ? Enumerable.Empty<ColumnInfo>() : _table.Columns.Where(column => inputs.Contains(column.ColumnName));
            command.ConfigureParameters(parameters => CommandTextBuilderBase.BindParameters(
                parameters, columns, column => inputs[column.ColumnName], filters ?? Enumerable.Empty<IFilterCriteria>(), _table.GetColumn));
        }
    }
}
