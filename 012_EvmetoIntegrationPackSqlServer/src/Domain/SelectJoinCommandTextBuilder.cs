/*
 * Builds a T-SQL SELECT over a base table and its joined tables, adding clauses in SQL order:
 * select list, JOINs, WHERE from the filters, then ORDER BY with TOP or OFFSET/FETCH. The
 * constructor runs Initialize once to map each display name to its column. That map resolves
 * filter names, the ORDER BY name and base-class lookups, and an unknown name throws. Filter
 * values are written as numbered parameters @P0, @P1 and so on. The paging and ordering properties
 * are read only by Build, so they must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    class SelectJoinCommandTextBuilder : CommandTextBuilderBase, ISelectCommandBuilder
    {
        private readonly List<JoinInfo> _joinInfo = new List<JoinInfo>();

        /// <summary>
        /// Holds every column whose name occurs in more than one of the tables.
        /// </summary>
        private readonly List<ColumnInfo> _duplicateColumns = new List<ColumnInfo>();

        /// <summary>
        /// The key is the bare ColumnName when that name is unique and the column's JoinName when
        /// it is shared.
        /// </summary>
        private readonly Dictionary<string, ColumnInfo> _columnDisplayNameMap = new Dictionary<string, ColumnInfo>();

        public SelectJoinCommandTextBuilder(SchemaTable table, IEnumerable<JoinInfo> joinInfo)
            : base(table)
        {
            _joinInfo.AddRange(joinInfo);

            // Must run after _joinInfo is filled, because the map covers the joined tables'
            // columns as well.
            Initialize();
        }

        public int? Top { get; set; }

        public string OrderBy { get; set; }

        public bool? Ascending { get; set; }

        public bool? WithTies { get; set; }

        public bool? Percent { get; set; }

        public int? Offset { get; set; }

        public int? FetchNext { get; set; }

        public override string Build()
        {
            var builder = new StringBuilder();

            AddSelect(builder);

            AddJoins(builder);

            AddWhereClause(builder);

            AddOrderingAndOffsets(builder);

            builder.Append(";");

            return builder.ToString();
        }

        private void AddSelect(StringBuilder query)
        {
            query.Append("SELECT");

            // PERCENT and WITH TIES are written only together with TOP. For example, Top 10 with
            // Percent true gives "SELECT TOP 10 PERCENT ...".
            if (Top != null)
            {
                // ReSharper disable once PossibleInvalidOperationException
                query.Append(" TOP ").Append(Top.Value);
                if (Percent.GetValueOrDefault())
                {
                    query.Append(" PERCENT");
                }

                if (WithTies.GetValueOrDefault())
                {
                    query.Append(" WITH TIES");
                }
            }

            var columns = string.Join(", ", GetColumnsToSelect());
            query.Append(" ").Append(columns).Append(" FROM ").Append(TableName);
        }

        private void AddJoins(StringBuilder query)
        {
            // Add joins

            foreach (var joinInfo in _joinInfo)
            {
                // A null JoinType becomes INNER JOIN, and JoinCondition is added word for word.
                query.Append(" ")
                    .Append(joinInfo.JoinType ?? "INNER JOIN")
                    .Append(" ")
                    .Append(Strings.GetSafeTableName(joinInfo.Join.QualifiedTableName))
                    .Append(" ON ")
                    .Append(joinInfo.JoinCondition);
            }
        }

        private void AddWhereClause(StringBuilder query)
        {
            if (!Filters.Any())
            {
                return;
            }

            var whereclause = GenerateJoinWhereClause();
            query.Append(" ").Append(whereclause);
        }

        private string GenerateJoinWhereClause()
        {
            var index = 0;
            // The counter is captured and advanced through ref, so each parameter-using filter
            // takes the next number. ToArray enumerates the clauses once, which gives the numbers
            // 0 to n-1.
            var clauses = Filters.Select(filter => GenerateFilterClause(filter, ref index));

            var where = string.Join(" AND ", clauses.ToArray());

            return "WHERE " + where;
        }

        private void AddOrderingAndOffsets(StringBuilder query)
        {
            // With no OrderBy, Offset and FetchNext are ignored, since OFFSET is only valid after
            // ORDER BY.
            if (string.IsNullOrEmpty(OrderBy))
            {
                return;
            }

            var column = FindColumnByDisplayName(OrderBy);

            query.Append(" ORDER BY ")
                .Append(Strings.GetSafeTableName(column.QualifiedName));
            // When Ascending is null, no direction is written and SQL Server's default ascending
            // order applies.
            if (Ascending != null)
            {
                // ReSharper disable once PossibleInvalidOperationException
                query.Append(Ascending.Value ? " ASC" : " DESC");
            }

            // OFFSET is written only when TOP is absent, and FETCH NEXT only after OFFSET. Offset
            // 20 with FetchNext 10 ends the query with " OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY".
            if (Top != null || Offset == null)
            {
                return;
            }

            query.Append(" OFFSET ").Append(Offset).Append(" ROWS");

            if (FetchNext == null)
            {
                return;
            }

            query.Append(" FETCH NEXT ").Append(FetchNext).Append(" ROWS ONLY");

        }

        private void Initialize()
        {
            // Base-table and joined columns are grouped together by name, so a name found in two
            // tables counts as shared.
            foreach (var group in Table.Columns.Concat(_joinInfo.SelectMany(x => x.Join.Columns))
                .GroupBy(x => x.ColumnName))
            {
                if (group.Count() == 1)
                {
                    // Only 1 column with this name, so use the column name in the mapping.
                    var column = group.First();
                    _columnDisplayNameMap[column.ColumnName] = column;
                    continue;
                }

                foreach (var column in group)
                {
                    _columnDisplayNameMap[column.JoinName] = column;
                    _duplicateColumns.Add(column);
                }
            }
        }

        private bool IsDuplicate(ColumnInfo columnInfo)
        {
            // Matches by name, so every column that shares a name with a duplicate counts.
            return _duplicateColumns.Exists(x => x.ColumnName == columnInfo.ColumnName);
        }

        private IEnumerable<string> GetColumnsToSelect()
        {
            foreach (var columnInfo in Table.Columns.Concat(_joinInfo.SelectMany(x => x.Join.Columns)))
            {
                if (IsDuplicate(columnInfo))
                {
                    // A shared name is selected by its qualified name and aliased to its JoinName,
                    // which keeps result column names distinct.
                    var name = Strings.GetSafeTableName(columnInfo.QualifiedName);
                    yield return name + " AS '" + columnInfo.JoinName + "'";
                }
                else
                {
                    yield return Strings.EncloseInBrackets(columnInfo.ColumnName);
                }
            }
        }

        private string GenerateFilterClause(IFilterCriteria filter, ref int index)
        {
            var columnInfo = FindColumnByDisplayName(filter.Name);
            // The value is compared to "NULL" case-insensitively. Only EqualTo and NotEqualTo
            // become IS NULL or IS NOT NULL; any other relation falls through to a parameter
            // comparison.
            if (string.Compare(filter.Value.AsString(), "NULL", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Handle relation to NULL values specially to support operators.

                if (filter.Relation == Relation.EqualTo)
                {
                    // These forms return before index++, so they use no parameter number, and the
                    // next filter takes that number.
                    return "{0} IS NULL".FormatWith(Strings.GetSafeTableName(columnInfo.QualifiedName));
                }

                if (filter.Relation == Relation.NotEqualTo)
                {
                    return "{0} IS NOT NULL".FormatWith(Strings.GetSafeTableName(columnInfo.QualifiedName));
                }
            }

            return "{0} {1} @P{2}".FormatWith(
                Strings.GetSafeTableName(columnInfo.QualifiedName),
                filter.Relation.GetOperator(),
                index++);
        }

        /// <summary>
        /// Makes base-class lookups use display names, including the JoinName of a shared column.
        /// </summary>
        protected override ColumnInfo FindColumn(string name)
        {
            return FindColumnByDisplayName(name);
        }

        private ColumnInfo FindColumnByDisplayName(string displayName)
        {
            if (_columnDisplayNameMap.TryGetValue(displayName, out var column))
            {
                return column;
            }

            throw ExceptionFactory.ColumnNotFoundException(displayName);
        }
    }
}
