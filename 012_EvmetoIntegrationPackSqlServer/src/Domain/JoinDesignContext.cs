/*
 * Registers the design-time inputs, filters and outputs for a query over two or more joined
 * tables, passing each registration to the parent DesignContext. Tables are kept in order: left,
 * right, then one per Join call. Join returns the same instance so calls can chain, and it has to
 * come before the Add methods because they read the current table list. A column name that occurs
 * once is shown as is, and a repeated name is shown as that column's JoinName.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Data;

    public class JoinDesignContext : IJoinDesignContext
    {
        private readonly DesignContext _parent;

        private readonly List<SchemaTable> _tables = new List<SchemaTable>();

        public JoinDesignContext(DesignContext parent, SchemaTable leftTable, SchemaTable rightTable)
        {
            _parent = parent;
            _tables.Add(leftTable);
            _tables.Add(rightTable);
        }

        public JoinDesignContext Join(string tableName)
        {
            _tables.Add(_parent.GetSchemaTable(tableName));
            return this;
        }

        public IActivityInput AddInputWithFieldBrowser(string inputName)
        {
            // Filters and the field browser offer only searchable columns, while outputs cover
            // every column.
            var columns = _tables.SelectMany(x => x.SearchableColumns);

            var fieldNames = GetColumnNames(columns).ToList();
            // Sorted so the browser list does not follow table order.
            fieldNames.Sort();

            return _parent.AddInput(inputName)
                .WithListBrowser(fieldNames);
        }

        public IJoinDesignContext AddFilters()
        {
            foreach (
                var columnInfo in _tables.SelectMany(x => x.SearchableColumns))
            {
                var displayName = GetDisplayName(columnInfo);
                _parent.AddFilter(displayName)
                    .WithTypeRelations(columnInfo.ProviderType)
                    .WithTypeBrowser(columnInfo.ProviderType);
            }

            return this;
        }

        public IJoinDesignContext AddOutputs()
        {
            foreach (
                var columnInfo in _tables.SelectMany(x => x.Columns))
            {
                var displayName = GetDisplayName(columnInfo);

                _parent.AddOutput(displayName)
                    .WithType(columnInfo.ProviderType);
            }

            return this;
        }

        private string GetDisplayName(ColumnInfo columnInfo)
        {
            // The name is counted over all columns of all tables. For tables Orders(Id,
            // CustomerId) and Customers(Id, Name), "Id" occurs twice and gets its JoinName, while
            // "Name" occurs once and stays "Name".
            if (_tables.SelectMany(x => x.Columns).Count(x => x.ColumnName == columnInfo.ColumnName) == 1)
            {
                return columnInfo.ColumnName;
            }

            return columnInfo.JoinName;
        }

        private IEnumerable<string> GetColumnNames(IEnumerable<ColumnInfo> columns)
        {
            // Uniqueness here is judged only among the columns passed in.
            foreach (var group in columns.GroupBy(x => x.ColumnName))
            {
                if (group.Count() == 1)
                {
                    yield return group.Key;
                }
                else
                {
                    // Duplicate, so display the join name.

                    foreach (var column in group)
                    {
                        yield return column.JoinName;
                    }
                }
            }
        }
    }
}
