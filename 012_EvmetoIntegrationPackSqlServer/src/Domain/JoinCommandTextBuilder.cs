/*
 * Produces the SQL text for a SELECT from one table joined to others, with optional TOP, WHERE,
 * ORDER BY and sort direction. The constructor builds a display-name map over the base and joined
 * columns. It keys a column by its plain name when that name is unique, and by the column's
 * JoinName when several tables share the name. Filters and the ordering column are both resolved
 * through this map. Build appends the clauses in the order SQL requires: select list and FROM,
 * joins, WHERE, then ORDER BY. Filter values become numbered @P placeholders that the caller binds
 * separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.IntegrationPack.SqlServer.Extensions;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public class JoinCommandTextBuilder
    {
        private Evmeto.IntegrationPack.SqlServer.Data.SchemaTable _table;
        private List<JoinInfo> _joinInfo = new List<JoinInfo>();
        private Dictionary<string, Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo> _columnDisplayNameMap = new Dictionary<string, Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo>();
        /// <summary>
        /// Holds every column whose name occurs in more than one of the tables; these columns are
        /// aliased in the select list.
        /// </summary>
        private List<Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo> _duplicateColumns = new List<Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo>();

        public JoinCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table, IEnumerable<JoinInfo> joinInfo)
        {
            _table = table;
            _joinInfo.AddRange(joinInfo);
            Initialize();
        }

        public Microsoft.SystemCenter.Orchestrator.Integration.IFilterCollection Filters { get; set; }
        public string OrderBy { get; set; }
        public bool? Ascending { get; set; }
        public int? Top { get; set; }

        public string Build()
        {
            var query = new StringBuilder();
            AddSelect(query);
            AddJoins(query);
            AddWhere(query);
            AddOrdering(query);
            return query.ToString();
        }

        private void AddSelect(StringBuilder query)
        {
            query.Append("SELECT");

            // A Top of null or 0 means no row limit.
            if (Top.HasValue && Top.Value != 0)
            {
                query.AppendFormatInvariant(" TOP {0}", Top.Value);
            }

            query.AppendFormatInvariant(" {0} FROM {1}",
                                           string.Join(", ", GetColumnsToSelect()),
                                           Strings.GetSafeTableName(_table.QualifiedTableName)
                                           );
        }

        private void AddJoins(StringBuilder query)
        {
            foreach (var join in _joinInfo)
            {
                // JoinType defaults to INNER JOIN when null, and JoinCondition is inserted
                // verbatim after ON.
                query.AppendFormatInvariant(" {0} {1} ON {2}",
                                               join.JoinType ?? "INNER JOIN",
                                               Strings.GetSafeTableName(join.Join.QualifiedTableName),
                                               join.JoinCondition
                                               );
            }
        }

        private void AddWhere(StringBuilder query)
        {
            if (null != Filters && 0 != Filters.Count)
            {
                query.AppendFormatInvariant(" {0}", GenerateWhereClause());
            }
        }

        private void AddOrdering(StringBuilder query)
        {
            // The ordering name goes through the display-name map, so a shared column must be
            // given by its JoinName, and an unknown name throws ColumnNotFoundException. The
            // direction keyword is only written when Ascending has a value.
            if (false == string.IsNullOrEmpty(OrderBy))
            {
                var columnInfo = FindColumnByDisplayName(OrderBy);

                query.AppendFormatInvariant(" ORDER BY {0}", Strings.GetSafeTableName(columnInfo.QualifiedName));

                if (Ascending.HasValue)
                {
                    query.AppendFormat(" {0}", Ascending.Value ? "ASC" : "DESC");
                }
            }
        }

        /// <summary>
        /// Example: a base table with Id and Title joined to a table with Id and Name. Title and
        /// Name are keyed by their own names, while both Id columns are keyed by their JoinName and
        /// recorded as duplicates. If two shared columns have the same JoinName, the later one
        /// replaces the earlier in the map.
        /// </summary>
        private void Initialize()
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
                        _duplicateColumns.Add(column);
                    }
                }
            }
        }

        /// <summary>
        /// Compares by column name, so it is true for every column that has a shared name,
        /// including the base table's column.
        /// </summary>
        private bool IsDuplicate(Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo columnInfo)
        {
            return _duplicateColumns.Exists(x => x.ColumnName == columnInfo.ColumnName);
        }

        /// <summary>
        /// A shared name is written as the qualified name with an alias of JoinName, so the result
        /// set has distinct column names. A unique name is written bracketed and unqualified.
        /// </summary>
        private IEnumerable<string> GetColumnsToSelect()
        {
            foreach (var column in _table.Columns.Concat(_joinInfo.SelectMany(x => x.Join.Columns)))
            {
                if (IsDuplicate(column))
                {
                    yield return "{0} AS '{1}'".FormatWith(Strings.GetSafeTableName(column.QualifiedName),
                                                           column.JoinName);
                }
                else
                {
                    yield return Strings.EncloseInBrackets(column.ColumnName);
                }
            }
        }

        private string GenerateWhereClause()
        {
            // position is captured by the lambda and advanced by GenerateSql. ToArray runs the
            // projection once, in filter order, so placeholders come out as @P0, @P1 and so on
            // without gaps.
            int position = 0;
            var conditions = Filters.Select(filter => GenerateSql(filter, ref position));
            return Strings.FormatInvariant("WHERE {0}", string.Join(" AND ", conditions.ToArray()));
        }

        private string GenerateSql(Microsoft.SystemCenter.Orchestrator.Integration.IFilterCriteria filter, ref int index)
        {
            var column = FindColumnByDisplayName(filter.Name);
            // A value of NULL, in any letter case, with Equal or NotEqual becomes IS NULL or IS
            // NOT NULL and uses no placeholder index. For example, filters A = 'x', B = 'null' and
            // C = 'y' give A compared to @P0, B IS NULL, and C compared to @P1. Other relations
            // with a NULL value fall through to the parameter form.
            if (string.Compare(filter.Value.AsString(), "NULL", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (filter.Relation == Microsoft.SystemCenter.Orchestrator.Integration.Relation.Equal)
                {
                    return "{0} IS NULL".FormatWith(Strings.GetSafeTableName(column.QualifiedName));
                }
                if (filter.Relation == Microsoft.SystemCenter.Orchestrator.Integration.Relation.NotEqual)
                {
                    return "{0} IS NOT NULL".FormatWith(Strings.GetSafeTableName(column.QualifiedName));
                }
            }
            // index++ uses the current number and advances the shared counter for the next filter.
            return "{0} {1} @P{2}".FormatWith(Strings.GetSafeTableName(column.QualifiedName),
                                                 filter.Relation.GetOperator(),
                                                 index++);
        }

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
