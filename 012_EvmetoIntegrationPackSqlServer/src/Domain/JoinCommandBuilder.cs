/*
 * Builds a SqlCommand that selects from one table joined to others. The chained setters only store
 * options. Build passes them to JoinCommandTextBuilder to get the SQL text, then binds a parameter
 * for each filter value that needs one. A display-name map, built the same way as the text
 * builder's own map, lets each filter name resolve to a column so its value can be converted with
 * that column's ProviderType.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Extensions;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public class JoinCommandBuilder : ISelectCommandBuilder
    {
        private Evmeto.IntegrationPack.SqlServer.Data.SchemaTable _table;
        private List<JoinInfo> _joinInfo = new List<JoinInfo>();
        /// <summary>
        /// Maps display names to columns. Because it is built with the same grouping as the text
        /// builder's map, a filter name resolves to the same column here as it does in the SQL
        /// text.
        /// </summary>
        private Dictionary<string, Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo> _columnDisplayNameMap = new Dictionary<string, Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo>();
        private string _orderBy;
        private int? _top;
        private bool? _ascending;
        private Microsoft.SystemCenter.Orchestrator.Integration.IFilterCollection _filters;

        /// <summary>
        /// The join list is copied, so later changes to the caller's sequence do not affect this
        /// builder.
        /// </summary>
        public JoinCommandBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table, IEnumerable<JoinInfo> joinInfo)
        {
            _table = table;
            _joinInfo.AddRange(joinInfo);
            InitColumnDisplayNameMap();
        }

        public ISelectCommandBuilder Top(int? value)
        {
            _top = value;
            return this;
        }

        public ISelectCommandBuilder OrderBy(string value)
        {
            _orderBy = value;
            return this;
        }

        public ISelectCommandBuilder Ascending(bool? value)
        {
            _ascending = value;
            return this;
        }

        public ISelectCommandBuilder Where(Microsoft.SystemCenter.Orchestrator.Integration.IFilterCollection filters)
        {
            _filters = filters;
            return this;
        }

        /// <summary>
        /// Build binds no parameters if Where was never called, because AddParameters
        /// skips a null _filters.
        /// </summary>
        public System.Data.Common.DbCommand Build(System.Data.SqlClient.SqlConnection dbConnection)
        {
            SqlCommand command = dbConnection.CreateCommand();

            // A new text builder is made on each Build call from the options stored so far, so
            // Where, OrderBy, Ascending and Top must be set before Build to take effect.
            JoinCommandTextBuilder builder = new JoinCommandTextBuilder(_table, _joinInfo)
                {
                    Filters = _filters,
                    OrderBy = _orderBy,
                    Ascending = _ascending,
                    Top = _top
                };

            // Assign the builder's output to its CommandText
            command.CommandText = builder.Build();

            // Parameterize any filter values
            AddParameters(command);

            return command;
        }

        /// <summary>
        /// Groups the base and joined columns by ColumnName. A name that occurs once is keyed by
        /// ColumnName; a shared name gets one entry per column, each keyed by that column's
        /// JoinName.
        /// </summary>
        private void InitColumnDisplayNameMap()
        {
            var duplicateNames = _table.Columns.Concat(_joinInfo.SelectMany(x => x.Join.Columns))
                                                .GroupBy(x => x.ColumnName).ToList();

            foreach (var grouping in duplicateNames)
            {
                if (1 == grouping.Count())
                {
                    var column = grouping.First();
                    _columnDisplayNameMap[column.ColumnName] = column;
                }
                else
                {
                    foreach (var column in grouping)
                    {
                        _columnDisplayNameMap[column.JoinName] = column;
                    }
                }
            }
        }

        private void AddParameters(System.Data.SqlClient.SqlCommand command)
        {
            if (_filters == null)
            {
                return;
            }

            // The index counts up from 0 once for each filter that needs a parameter, in the
            // filter order in which the text builder numbers its @P placeholders. Each value is
            // converted using the matched column's ProviderType.
            int index = 0;
            foreach (var criteria in _filters.Where(x => x.IsParameterRequired()))
            {
                var column = FindColumnByDisplayName(criteria.Name);
                command.AddInputParameter(index).Value = criteria.GetParameterValue(column.ProviderType);
                index++;
            }
        }

        /// <summary>
        /// A filter name missing from the map throws ColumnNotFoundException, so Build fails before
        /// any command is returned.
        /// </summary>
        private Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo FindColumnByDisplayName(string displayName)
        {
            Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo columnInfo;
            if (_columnDisplayNameMap.TryGetValue(displayName, out columnInfo))
            {
                return columnInfo;
            }

            throw new Evmeto.IntegrationPack.SqlServer.Exceptions.ColumnNotFoundException(
                "Unable to find a table column with the display name'{0}'".FormatWith(displayName));
        }
    }
}
