/*
 * Builds and runs a SELECT on one schema table. Fluent setters record filters, ordering and row
 * limits in fields. BuildCommandText combines them in SQL order: columns, WHERE, ORDER BY, then
 * the OFFSET and FETCH clauses. Execute runs the built text through ExecuteQuery and returns the
 * rows as PSObject values.
 */
using Evmeto.IntegrationModule.Common;
using System;
using System.Management.Automation;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Evmeto.Oracle.Mixins;

namespace Evmeto.Oracle.Domain
{
    public class SelectCommandBuilder : CommandBuilderBase, ISelectCommandBuilder, IDatabaseCommand<IEnumerable<PSObject>>
    {
        public SelectCommandBuilder(IDatabaseGateway database, SchemaTable table)
            : base(database, table)
        {
        }

        /// <summary>
        /// Nullable fields mean "not set": a null top or offset adds no clause of its own.
        /// </summary>
        private string _orderBy;
        private int? _top;
        private int? _offset;
        private bool _limitByPercent;
        private bool _withTies;
        private bool? _descending;

        public ISelectCommandBuilder Top(int? value)
        {
            _top = value;
            return this;
        }

        public ISelectCommandBuilder Offset(int? value)
        {
            _offset = value;
            return this;
        }

        public ISelectCommandBuilder WithTies(bool value = true)
        {
            _withTies = value;
            return this;
        }

        public ISelectCommandBuilder Percent(bool value = true)
        {
            _limitByPercent = value;
            return this;
        }

        public ISelectCommandBuilder OrderBy(string value)
        {
            _orderBy = value;
            return this;
        }

        public ISelectCommandBuilder Descending(bool? value)
        {
            _descending = value;
            return this;
        }

        /// <summary>
        /// A null filter sequence is ignored, and filters from repeated calls accumulate.
        /// </summary>
        public ISelectCommandBuilder Where(IEnumerable<FilterDescriptor> filters)
        {
            if (filters != null)
            {
                Filters.AddRange(filters);
            }
            return this;
        }

        public IConditionBuilder Where(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Name cannot be null or empty.");

            return new ConditionBuilder(this, name);
        }


        public IEnumerable<PSObject> Execute()
        {
            return ExecuteQuery();
        }

        protected override string BuildCommandText()
        {
            var sb = new StringBuilder("SELECT");

            var columns = GenerateColumnsExpression();
            var columnListString = string.Join(", ", columns);
            sb.AppendFormatInvariant(" " + columnListString + " FROM " + TableName);

            if (Filters.Any())
            {
                string whereExpr = GenerateWhereExpression(Filters);
                sb.Append(" WHERE ");
                sb.Append(whereExpr);
            }

            // Only one column is sorted, and its name is double-quoted. DESC is added only when
            // descending is true, so null and false both sort ascending.
            if (!string.IsNullOrEmpty(_orderBy))
            {
                sb.AppendFormatInvariant(" ORDER BY " + _orderBy.EncloseInDoubleQuotes());
                if (_descending == true)
                    sb.Append(" DESC");
            }

            // A null or non-positive top skips the row limit; an offset alone still skips its rows.
            if (0 < _top)
            {
                // With a positive offset the clause reads OFFSET n ROW(S) FETCH NEXT; without one
                // it reads FETCH FIRST. Top(10) with Offset(5) gives " OFFSET 5 ROWS FETCH NEXT 10
                // ROWS ONLY".
                if (0 < _offset)
                {
                    sb.AppendFormatInvariant($" OFFSET ");
                    sb.AppendFormatInvariant(_offset.ToString());
                    sb.AppendFormatInvariant(_offset == 1 ? " ROW": " ROWS");
                    sb.AppendFormatInvariant($" FETCH NEXT ");
                }
                else
                {
                    sb.AppendFormatInvariant($" FETCH FIRST ");
                }
                sb.AppendFormatInvariant(_top.ToString());

                if (_limitByPercent)
                    sb.AppendFormatInvariant($" PERCENT");
                // The singular ROW is used only for a top of 1 without PERCENT. Top(1) gives
                // "FETCH FIRST 1 ROW ONLY", while Top(1) with Percent gives "FETCH FIRST 1 PERCENT
                // ROWS ONLY".
                sb.AppendFormatInvariant($" {(!_limitByPercent && _top <= 1 ? "ROW" : "ROWS")}");
                sb.AppendFormatInvariant($" {(_withTies ? "WITH TIES" : "ONLY")}");
            }
            else if (0 < _offset)
                sb.AppendFormatInvariant($" OFFSET {_offset} {(_offset == 1 ? "ROW" : "ROWS")}");
            return sb.ToString();
        }
    }
}
