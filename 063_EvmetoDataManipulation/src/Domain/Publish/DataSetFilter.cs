/*
 * Prunes a built DataSet against an IFilterCollection and decides whether the result should
 * trigger. FilterSet checks the single Common row and records any mismatch in commonDataMatches,
 * then removes non-matching rows from every other table. ShouldTrigger reads that flag and the
 * surviving rows, so it must run after FilterSet or FilterCommonData; before them the flag is
 * still true.
 */
using System.Collections.Generic;
using System.Data;
using Evmeto.DataManipulation.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetFilter
    {
        private readonly DataSet dataSet;
        private readonly IFilterCollection filters;
        /// <summary>
        /// Set to false by FilterCommonData when any Common column fails a filter. It is never
        /// reset, so one instance filters one DataSet once.
        /// </summary>
        private bool commonDataMatches = true;

        public DataSetFilter(DataSet dataSet, IFilterCollection filters)
        {
            this.dataSet = dataSet;
            this.filters = filters;
        }

        public DataSet FilterSet()
        {
            Logger.Instance.LogInfo("Filtering dataset ...");

            FilterCommonData();
            FilterCorrelatedData();
            return dataSet;
        }

        public void FilterCommonData()
        {
            Logger.Instance.LogInfo("Filtering common data ...");

            if (filters.Count > 0)
            {
                var commonRow = dataSet.Tables["Common"].Rows[0];

                // Every Common column is checked, not just up to the first failure. A failing
                // column clears the flag, but the row itself is kept.
                foreach (DataColumn column in commonRow.Table.Columns)
                {
                    var type = column.DataType;
                    var value = commonRow[column.ColumnName];

                    if (!filters.Matches(column.ColumnName, value))
                    {
                        commonDataMatches = false;
                    }
                }
            }
        }

        public void FilterCorrelatedData()
        {
            Logger.Instance.LogInfo("Filtering corrulated data ...");

            if (filters.Count > 0)
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.TableName != "Common")
                    {
                        // Rows are collected first because removing from table.Rows while
                        // enumerating it would throw InvalidOperationException.
                        var rowsToRemove = new List<DataRow>();

                        foreach (DataRow row in table.Rows)
                        {
                            if (!IncludeRow(row))
                            {
                                rowsToRemove.Add(row);
                            }
                        }

                        foreach (var row in rowsToRemove)
                        {
                            table.Rows.Remove(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A row survives only if filters.Matches holds for every one of its columns; the first
        /// failing column excludes it.
        /// </summary>
        private bool IncludeRow(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                var value = row[column.ColumnName];

                if (!filters.Matches(column.ColumnName, value))
                {
                    return false;
                }
            }

            return true;
        }

        public bool ShouldTrigger()
        {
            // With no filters, every dataset triggers, even one with no correlated rows.
            if (filters.Count == 0)
            {
                return true;
            }

            if (!commonDataMatches)
            {
                return false;
            }

            // With filters set and correlated tables built, at least one correlated row must
            // remain; a dataset holding only Common data triggers on the Common match.
            var shouldTrigger = dataSet.Tables.Count == 1;

            foreach (DataTable table in dataSet.Tables)
            {
                if (table.TableName != "Common" && table.Rows.Count > 0)
                {
                    shouldTrigger = true;
                    break;
                }
            }

            return shouldTrigger;
        }
    }
}
