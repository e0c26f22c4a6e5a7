using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.SqlServer.Data;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// What an activity's Execute works with: its inputs and filters, the database, the chosen
    /// table and its joins, and the response that publishes the results.
    /// </summary>
    public class ExecuteContext
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;
        private readonly IDatabaseGateway _database;
        private readonly IActivityLogger _logger;
        private readonly List<JoinInfo> _joins = new List<JoinInfo>();
        /// <summary>
        /// Starts as SchemaTable.Empty until WithTable is called; SelectJoin uses whatever table
        /// was last chosen.
        /// </summary>
        private SchemaTable _table = SchemaTable.Empty;

        internal ExecuteContext(IActivityRequest request, IActivityResponse response, IDatabaseGateway database)
        {
            _request = request;
            _response = response;
            _database = database;
            // The logger must be created after _response is assigned, because CreateLogger reads
            // it.
            _logger = CreateLogger();
        }

        public IInputCollection Inputs => _request.Inputs;

        public IFilterCollection Filters => _request.Filters;

        public bool IsDefined(string name)
        {
            // True only when the input exists and holds a non-empty value; an input that is
            // present but empty counts as not defined.
            return Inputs.Contains(name) && !Inputs[name].IsNullOrEmpty();
        }

        public bool IsNotDefined(string name)
        {
            return !IsDefined(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            // A missing input gives the shared NullRuntimeValue.Instance rather than null, so
            // callers need not test for null.
            return Inputs.Contains(name) ? Inputs[name] : NullRuntimeValue.Instance;
        }

        public IActivityLogger CreateLogger()
        {
            return new ActivityLogger("SQL Server", _response);
        }

        public void LogInfo(string message, params object[] arguments)
        {
            _logger.LogInfo(message, arguments);
        }

        public TableExecutionContext WithTable(string name)
        {
            // Replaces the table on every call; later SelectJoin calls use the most recent one.
            _table = _database.GetSchemaTable(name);
            return new TableExecutionContext(this, new TableGateway(_database, _table));
        }

        public IJoinContext Join(string name)
        {
            // Each call adds a join that lasts as long as this context; joins are never removed.
            // The type starts as Defaults.JoinType.
            var join = new JoinInfo { Join = _database.GetSchemaTable(name), JoinType = Defaults.JoinType };
            _joins.Add(join);
            return new JoinContext(join);
        }

        public int SelectJoin(Action<ISelectCommandBuilder> configure)
        {
            var builder = new SelectJoinCommandTextBuilder(_table, _joins);
            // The request's filters are added before configure runs, so configure sees them and
            // can add to them.
            foreach (var filter in Filters)
                builder.Filters.Add(filter);
            configure(builder);

            return PublishRecords(_database.ExecuteQuery(command =>
            {
                command.CommandText = builder.Build();
                command.ConfigureParameters(builder.AddParameters);
            }));
        }

        public ICollection<string> RunQuery(string query)
        {
            return _database.RunQuery(query).ToList();
        }

        public ProcedureResult RunProcedure(string name)
        {
            return _database.RunProcedure(name, Inputs);
        }

        /// <summary>
        /// Output parameters are published under the names the designer gave them (without '@').
        /// </summary>
        public void PublishParameters(IEnumerable<SqlParameter> parameters)
        {
            foreach (var parameter in parameters)
                Publish(parameter.ParameterName.RemoveLeadingAmpersand(), parameter.Value == DBNull.Value ? null : parameter.Value);
        }

        public int PublishRecords(IEnumerable<IDataRecord> records)
        {
            return new DataRecordPublisher(_response).Publish(records);
        }

        public void Publish(string name, object value)
        {
            _response.Publish(name, value);
        }

        /// <summary>
        /// One join's condition and type; an empty type keeps the default join.
        /// </summary>
        private class JoinContext : IJoinContext
        {
            private readonly JoinInfo _join;

            public JoinContext(JoinInfo join)
            {
                _join = join;
            }

            public IJoinContext On(string condition)
            {
                // Calling On again replaces the condition; the last one wins.
                _join.JoinCondition = condition;
                return this;
            }

            public IJoinContext Type(string type)
            {
                if (!string.IsNullOrEmpty(type))
                    _join.JoinType = type;
                return this;
            }
        }
    }
}
