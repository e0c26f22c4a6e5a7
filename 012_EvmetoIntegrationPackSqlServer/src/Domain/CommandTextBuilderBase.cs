using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Evmeto.SqlServer.Domain;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    /// <summary>
    /// Base of the builders that write one command over a table: the table, the column values
    /// (bound as @Column) and the filters (bound as @P0, @P1, ... in filter order) of the command.
    /// </summary>
    internal abstract class CommandTextBuilderBase : IDatabaseCommandTextBuilder
    {
        protected CommandTextBuilderBase(SchemaTable table)
        {
            Table = table;
        }

        public SchemaTable Table { get; }

        public string TableName => Strings.GetSafeTableName(Table.QualifiedTableName);

        public ColumnInfo IdentityColumn => Table.IdentityColumn;

        public IList<IFilterCriteria> Filters { get; } = new List<IFilterCriteria>();

        public IDictionary<string, IRuntimeValue> Values { get; } = new Dictionary<string, IRuntimeValue>();

        public abstract string Build();

        protected string GetAssignmentStatement(ColumnInfo column)
        {
            return Strings.FormatInvariant("{0} = {1}", Strings.EncloseInBrackets(column.ColumnName), Strings.GetParameterName(column.ColumnName));
        }

        protected virtual ColumnInfo FindColumn(string name)
        {
            return Table.GetColumn(name);
        }

        protected string GenerateWhereClause()
        {
            var index = 0;
            var clauses = Filters.Select(filter => FilterExtensions.GenerateClause(Strings.EncloseInBrackets(FindColumn(filter.Name).ColumnName), filter, ref index)).ToArray();
            return "WHERE " + string.Join(" AND ", clauses);
        }

        public virtual void AddParameters(IParameterCollection parameters)
        {
            BindParameters(parameters, Table.Columns.Where(column => Values.ContainsKey(column.ColumnName)), column => Values[column.ColumnName], Filters, FindColumn);
        }

        /// <summary>
        /// Binds each column's value, converted to the column's type, then each filter that takes
        /// a parameter, in the order the WHERE clause numbers them.
        /// </summary>
        internal static void BindParameters(IParameterCollection parameters, IEnumerable<ColumnInfo> columns, Func<ColumnInfo, IRuntimeValue> getValue,
            IEnumerable<IFilterCriteria> filters, Func<string, ColumnInfo> findColumn)
        {
            foreach (var column in columns)
            {
                var value = getValue(column).As(column.DataType ?? column.ProviderType.ToDataType());
                parameters.AddParameter(new SqlParameter(Strings.GetParameterName(column.ColumnName), value ?? DBNull.Value));
            }

            var index = 0;
            foreach (var filter in filters.Where(x => x.IsParameterRequired()))
            {
                var value = filter.GetParameterValue(findColumn(filter.Name).ProviderType);
                parameters.AddParameter(new SqlParameter(Strings.GetParameterName(index++), value ?? DBNull.Value));
            }
        }
    }
}
