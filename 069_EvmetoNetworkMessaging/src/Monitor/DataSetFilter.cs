using System.Data;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Monitor
{
    /// <summary>
    /// Applies the runbook filters: Common values decide yes or no for the whole message, and
    /// non-matching rows are removed from the correlated tables in place.
    /// </summary>
    public class DataSetFilter
    {
        private readonly DataSet dataSet;
        private readonly DataSet filteredDataSet;
        private readonly IFilterCollection filters;

        private bool commonDataMatches = true;

        public DataSetFilter(DataSet dataSet, IFilterCollection filters)
        {
            this.dataSet = dataSet;
            this.filters = filters;

            filteredDataSet = new DataSet();
        }

        public DataSet FilterSet()
        {
            Logger.Instance.LogInfo("Filtering dataset ...");

            FilterCommonData();
            FilterCorrelatedData();
            // The original dataset is returned, now with its rows removed; filteredDataSet is
            // never filled.
            return dataSet;
        }

        public void FilterCommonData()
        {
            Logger.Instance.LogInfo("Filtering common data ...");

            if (filters.Count > 0)
            {
                var commonDataRow = dataSet.Tables["Common"].Rows[0];

                // One failing column is enough to clear commonDataMatches. The flag is never set
                // back to true, so one instance should be used for only one FilterSet call.
                foreach (DataColumn column in commonDataRow.Table.Columns)
                {
                    object value = commonDataRow[column.ColumnName];

                    if (!filters.Matches(column.ColumnName, value)) commonDataMatches = false;
                }
            }
        }

        public void FilterCorrelatedData()
        {
            Logger.Instance.LogInfo("Filtering corrulated data ...");

            if (filters.Count > 0)
            {
                foreach (DataTable dataTable in dataSet.Tables)
                {
                    if (dataTable.TableName != "Common")
                    {
                        List<DataRow> rowsToRemove = new List<DataRow>();

                        foreach (DataRow row in dataTable.Rows)
                        {
                            if (!IncludeRow(row))
                            {
                                rowsToRemove.Add(row);
                            }
                        }

                        // Rows are removed after the scan because changing the Rows collection
                        // while enumerating it throws.
                        foreach (DataRow row in rowsToRemove)
                        {
                            dataTable.Rows.Remove(row);
                        }
                    }
                }
            }
        }

        private bool IncludeRow(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                object value = row[column.ColumnName];
                if (!filters.Matches(column.ColumnName, value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Must be called after FilterSet, since it reads the result of the common check and the
        /// rows that survived filtering.
        /// </summary>
        public bool ShouldTrigger()
        {
            // If there aren't any filters, then we should trigger
            if (filters.Count == 0)
            {
                return true;
            }

            // Even when there are filters, we need to publish the data where there isn't 
            // any common data (typical of row-based data). In that case we depend on the 
            // filters working in FilterCorrelatedData

            if (!commonDataMatches)
            {
                return false;
            }
            else
            {
                // When filters exist and correlated tables were built, triggering also needs at
                // least one correlated row left after filtering, unless a table had no rows and no
                // filter names its columns; then Common data alone has matched.
                bool shouldTrigger = dataSet.Tables.Count == 1;

                foreach (DataTable dataTable in dataSet.Tables)
                {
                    if (dataTable.TableName != "Common" && (dataTable.Rows.Count > 0 || !filters.Any(filter => dataTable.Columns.Contains(filter.Name))))
                    {
                        shouldTrigger = true;
                    }
                }

                return shouldTrigger;
            }
        }
    }
}
