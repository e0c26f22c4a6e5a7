/*
 * Applies a filter collection to a DataSet in place. FilterCommonData tests every column of the
 * single Common row and only records the outcome. FilterCorrelatedData deletes each row of the
 * other tables that fails any column's filter. FilterSet runs the two in that order. ShouldTrigger
 * then combines the recorded Common outcome with what is left in the correlated tables.
 */
using System.Collections.Generic;
using System.Data;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetFilter
    {
        private readonly DataSet _dataSet;
        private readonly IFilterDescriptorCollection _filters;
        /// <summary>
        /// Starts true and only FilterCommonData sets it false, so ShouldTrigger reports a match
        /// unless that method ran first.
        /// </summary>
        private bool _commonDataMatches = true;

        public DataSetFilter(DataSet dataSet, IFilterDescriptorCollection filters)
        {
            _dataSet = dataSet;
            _filters = filters;
        }

        public DataSet FilterSet()
        {
            FilterCommonData();
            FilterCorrelatedData();
            return _dataSet;
        }

        /// <summary>
        /// Common is never removed; a failing column only marks the whole set as not matching. With
        /// FilterDescriptorCollection, a column that has no filter matches.
        /// </summary>
        public void FilterCommonData()
        {
            if (_filters.Count > 0)
            {
                var dataRow = _dataSet.Tables["Common"].Rows[0];

                foreach (DataColumn column in dataRow.Table.Columns)
                {
                    var value = dataRow[column.ColumnName];

                    if (!_filters.Matches(column.ColumnName, value))
                        _commonDataMatches = false;
                }
            }
        }

        public void FilterCorrelatedData()
        {
            if (_filters.Count > 0)
            {
                foreach (DataTable table in _dataSet.Tables)
                {
                    if (table.TableName != "Common")
                    {
                        // Rows are collected first and removed afterwards, because removing from
                        // Rows while enumerating it throws InvalidOperationException.
                        var removeRows = new List<DataRow>();
                        foreach (DataRow row in table.Rows)
                        {
                            if (!IncludeRow(row))
                                removeRows.Add(row);
                        }
                        foreach (DataRow removeRow in removeRows)
                        {
                            table.Rows.Remove(removeRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A row is kept only if every one of its columns passes.
        /// </summary>
        private bool IncludeRow(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                var value = row[column.ColumnName];

                if (!_filters.Matches(column.ColumnName, value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when there are no filters, or the Common data matched and, where correlated
        /// tables were built, some correlated table still has rows.
        /// </summary>
        public bool ShouldTrigger()
        {
            if (_filters.Count == 0)
                return true;
            if (!_commonDataMatches)
                return false;

            // For example, with filters present and Common matching, a set with only Common
            // triggers. A set whose correlated table was emptied by filtering does not.
            var shouldTrigger = _dataSet.Tables.Count == 1;

            foreach (DataTable table in _dataSet.Tables)
            {
                if (table.TableName != "Common" && table.Rows.Count > 0)
                    shouldTrigger = true;
            }

            return shouldTrigger;
        }
    }
}
