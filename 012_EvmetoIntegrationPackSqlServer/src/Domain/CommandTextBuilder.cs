/*
 * Turns a table's schema description plus caller-supplied inputs and filters into SQL command text
 * for SELECT, INSERT, UPDATE, DELETE or TRUNCATE, and a monitoring UPDATE keyed on identity
 * values. Each static entry point returns a fresh private builder. Callers set options through
 * chained methods that return that same builder, then call Build once the options are set. All
 * builders share a base class that holds the table and derives the column, parameter and SET lists
 * from it, so every list follows the table's column order. Filter collections supply their own
 * WHERE clause text, and value placeholders come from Strings.GetParameterName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Builds command text for execution on a database.
    /// </summary>
    public static class CommandTextBuilder
    {       
        /// <summary>
        /// Starts building a command for selecting rows from a table.
        /// </summary>
        /// <param name="table">Table to select from.</param>
        /// <returns>Command builder.</returns>
        public static ISelectCommandTextBuilder SelectFrom(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
        {
            // Each call returns a new builder, so option state never carries over from one command
            // to the next.
            return new SelectCommandTextBuilder(table);
        }

        /// <summary>
        /// Starts building a command for inserting rows into a table.
        /// </summary>
        /// <param name="table">Table to insert into.</param>
        /// <returns>Command builder.</returns>
        public static IInsertCommandTextBuilder InsertInto(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
        {
            return new InsertCommandTextBuilder(table);
        }

        /// <summary>
        /// Starts building a command for updating rows in a table.
        /// </summary>
        /// <param name="table">Table to update.</param>
        /// <returns>Command builder.</returns>
        public static IUpdateCommandTextBuilder Update(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
        {
            return new UpdateCommandTextBuilder(table);
        }

        /// <summary>
        /// Starts building a command for deleting rows from a table.
        /// </summary>
        /// <param name="table">Table to delete from.</param>
        /// <returns>Command builder.</returns>
        public static IDeleteCommandTextBuilder DeleteFrom(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
        {
            return new DeleteCommandTextBuilder(table);
        }

        /// <summary>
        /// Starts building a command for monitoring a table.
        /// </summary>
        /// <param name="table">Table to monitor.</param>
        /// <returns>Command builder.</returns>
        public static IMonitorCommandTextBuilder Monitor(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
        {
            return new MonitorCommandTextBuilder(table);
        }

        /// <summary>
        /// Shared base for the builders. It holds the table schema and derives every column-based
        /// fragment from it, so fragments built from the same inputs line up position by position.
        /// </summary>
        private abstract class CommandTextBuilderBase
        {
            private readonly Evmeto.IntegrationPack.SqlServer.Data.SchemaTable _table;

            protected bool HasIdentityColumn
            {
                get { return _table.HasIdentityColumn; }
            }

            protected Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo IdentityColumn
            {
                get { return _table.IdentityColumn; }
            }

            protected CommandTextBuilderBase(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
            {
                _table = table;
            }

            protected string GetSafeTableName()
            {
                return Strings.GetSafeTableName(_table.QualifiedTableName);
            }

            /// <summary>
            /// Lists every column of the table, bracketed and comma-separated, in schema order;
            /// inputs never narrow a SELECT's column list.
            /// </summary>
            protected string GetSelectList()
            {
                var columns = _table.Columns.Select(column => Strings.EncloseInBrackets(column.ColumnName));
                return string.Join(", ", columns.ToArray());
            }

            /// <summary>
            /// The column list and the parameter list below both come from GetInputColumns, so the
            /// nth column name pairs with the nth parameter name; INSERT depends on this pairing.
            /// </summary>
            protected string GetColumnList(IInputCollection inputs)
            {
                var columns = GetInputColumns(inputs).Select(column => Strings.EncloseInBrackets(column.ColumnName));
                return string.Join(", ", columns.ToArray());
            }

            protected string GetParameterList(IInputCollection inputs)
            {
                var columns = GetInputColumns(inputs).Select(column => Strings.GetParameterName(column.ColumnName));
                return string.Join(", ", columns.ToArray());
            }

            /// <summary>
            /// Produces one assignment per input column, joined by commas. For example, inputs Name
            /// and Age give the bracketed Name set to its parameter, then the bracketed Age set to
            /// its parameter.
            /// </summary>
            protected string GetSetList(IInputCollection inputs)
            {
                var columns = GetInputColumns(inputs).Select(GetAssignmentStatement);
                return string.Join(", ", columns.ToArray());
            }

            protected string GetAssignmentStatement(Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo column)
            {
                return Strings.FormatInvariant("{0} = {1}", Strings.EncloseInBrackets(column.ColumnName), Strings.GetParameterName(column.ColumnName));
            }

            /// <summary>
            /// Walks the table's columns and keeps those whose name the input collection contains.
            /// The result is therefore in schema order whatever the input order, and input names
            /// that match no column are dropped.
            /// </summary>
            protected IEnumerable<Evmeto.IntegrationPack.SqlServer.Data.ColumnInfo> GetInputColumns(IInputCollection inputs)
            {
                return _table.Columns.Where(column => inputs.Contains(column.ColumnName));
            }
        }

        private class SelectCommandTextBuilder : CommandTextBuilderBase, ISelectCommandTextBuilder
        {
            /// <summary>
            /// _top and _ascending stay null until set; null means no TOP clause and no ASC or DESC
            /// keyword, respectively.
            /// </summary>
            private IFilterCollection _filters;
            private string _orderBy;
            private int? _top;
            private bool? _ascending;

            public SelectCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
                : base(table)
            {
            }

            public ISelectCommandTextBuilder OrderBy(string value)
            {
                _orderBy = value;
                return this;
            }

            public ISelectCommandTextBuilder Top(int? value)
            {
                _top = value;
                return this;
            }

            public ISelectCommandTextBuilder Ascending(bool? value)
            {
                _ascending = value;
                return this;
            }

            public ISelectCommandTextBuilder Where(IFilterCollection filters)
            {
                _filters = filters;
                return this;
            }

             public string Build()
            {
                var query = new StringBuilder("SELECT");

                // A Top of null and a Top of 0 both mean no row limit, so no TOP clause is
                // written.
                if (_top.HasValue && _top.Value != 0)
                {
                    query.AppendFormatInvariant(" TOP {0}", _top.Value);
                }

                // The select list always names every table column, followed by FROM and the table
                // name.
                query.AppendFormatInvariant(" {0} FROM {1}", GetSelectList(), GetSafeTableName());

                // Null or empty filters leave the query unfiltered; otherwise the collection's own
                // generated WHERE clause is appended after FROM.
                if (_filters != null && _filters.Count != 0)
                {
                    query.AppendFormatInvariant(" {0}", _filters.GenerateWhereClause());
                }

                // A direction is only written when an ORDER BY column is given, so Ascending
                // without OrderBy has no effect. The ordering name is bracketed as given and is
                // not checked against the schema.
                if (false == string.IsNullOrEmpty(_orderBy))
                {
                    query.AppendFormatInvariant(" ORDER BY {0}", Strings.EncloseInBrackets(_orderBy));

                    if (_ascending.HasValue)
                    {
                        query.AppendFormat(" {0}", _ascending.Value ? "ASC" : "DESC");
                    }
                }

                return query.ToString();
            }
        }

        private class InsertCommandTextBuilder : CommandTextBuilderBase, IInsertCommandTextBuilder
        {
            private IInputCollection _inputs;

            public InsertCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
                : base(table)
            {
            }

            public IInsertCommandTextBuilder Values(IInputCollection inputs)
            {
                _inputs = inputs;
                return this;
            }

            public string Build()
            {
                // An INSERT needs at least one input value, so a null or empty input collection is
                // rejected before any text is built.
                if (_inputs == null || _inputs.Count() == 0)
                {
                    throw new ArgumentException("Must specify at least one input");
                }

                var query = new StringBuilder();

                var columnList = GetColumnList(_inputs);
                var parameterList = GetParameterList(_inputs);
                query.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2});"
                                    , GetSafeTableName()
                                    , columnList
                                    , parameterList
                                    );

                // For a table with an identity column, SCOPE_IDENTITY() is appended in the same
                // batch, so executing the command returns the new row's identity value as a
                // result.
                if (HasIdentityColumn)
                {
                    query.Append("SELECT SCOPE_IDENTITY();");
                }

                return query.ToString();
            }
        }

        private class UpdateCommandTextBuilder : CommandTextBuilderBase, IUpdateCommandTextBuilder
        {
            private IFilterCollection _filters;
            private IInputCollection _inputs;

            public UpdateCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
                : base(table)
            {
            }

            public IUpdateCommandTextBuilder Set(IInputCollection inputs)
            {
                _inputs = inputs;
                return this;
            }

            public IUpdateCommandTextBuilder Where(IFilterCollection filters)
            {
                _filters = filters;
                return this;
            }

            public string Build()
            {
                // An UPDATE needs at least one value to set, so null or empty inputs throw.
                if (_inputs == null || _inputs.Count() == 0)
                {
                    throw new ArgumentException("Must specify at least one input");
                }

                var setList = GetSetList(_inputs);

                // With no filters the UPDATE has no WHERE clause and so applies to every row of
                // the table.
                if (_filters == null || _filters.Count == 0)
                {
                    return Strings.FormatInvariant("UPDATE {0} SET {1};", GetSafeTableName(), setList);
                }

                var whereClause = _filters.GenerateWhereClause();

                return Strings.FormatInvariant("UPDATE {0} SET {1} {2};", GetSafeTableName(), setList, whereClause);
            }
        }

        private class DeleteCommandTextBuilder : CommandTextBuilderBase, IDeleteCommandTextBuilder
        {
            private IFilterCollection _filters;
            public DeleteCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
                : base(table)
            {
            }

            public IDeleteCommandTextBuilder Where(IFilterCollection filters)
            {
                _filters = filters;
                return this;
            }

            public string Build()
            {
                // With no filters the delete becomes TRUNCATE TABLE, which empties the whole
                // table. With filters, a DELETE FROM with the generated WHERE clause is produced.
                if (_filters == null || _filters.Count == 0)
                {
                    return Strings.FormatInvariant("TRUNCATE TABLE {0}", GetSafeTableName());
                }

                var whereClause = _filters.GenerateWhereClause();

                return Strings.FormatInvariant("DELETE FROM {0} {1}", GetSafeTableName(), whereClause);
            }
        }

        private class MonitorCommandTextBuilder : CommandTextBuilderBase, IMonitorCommandTextBuilder
        {
            private IInputCollection _inputs;
            /// <summary>
            /// Holds the identity values of the rows to update; only its count is used here, giving
            /// one placeholder per value.
            /// </summary>
            private IEnumerable<object> _identities;

            public MonitorCommandTextBuilder(Evmeto.IntegrationPack.SqlServer.Data.SchemaTable table)
                : base(table)
            {
            }

            public IMonitorCommandTextBuilder Set(IInputCollection inputs)
            {
                _inputs = inputs;
                return this;
            }

            public IMonitorCommandTextBuilder Where(IEnumerable<object> identities)
            {
                _identities = identities;
                return this;
            }

            /// <summary>
            /// Set and Where must both be called before Build, because the inputs and identities
            /// are used directly. The table must also have an identity column for the IN test.
            /// </summary>
            public string Build()
            {
                var setList = GetSetList(_inputs);

                // Placeholders are numbered from 0 by position. For example, three identities give
                // parameter names for 0, 1 and 2 inside the IN list, and the caller binds values
                // under the same indices.
                var parameterList = from value in System.Linq.Enumerable.Range(0, _identities.Count())
                                    select Strings.GetParameterName(value);

                 return Strings.FormatInvariant("UPDATE {0} SET {1} WHERE {2} in ({3});"
                                                , GetSafeTableName()
                                                , setList
                                                , Strings.EncloseInBrackets(IdentityColumn.ColumnName)
                                                , string.Join(",", parameterList));
            }
        }
    }
}
