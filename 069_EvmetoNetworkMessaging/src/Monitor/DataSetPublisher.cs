/*
 * Writes a built, filtered DataSet into an Orchestrator activity response. Each column of the
 * Common row is published as one named value. Every other table is published either row by row as
 * dictionaries or, when it has a single column, as one ranged value.
 */
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class DataSetPublisher
    {
        private readonly DataSet dataSet;
        private readonly IActivityResponse response;

        public DataSetPublisher(DataSet dataSet, IActivityResponse response)
        {
            this.dataSet = dataSet;
            this.response = response;
        }

        public void PublishSet()
        {
            Logger.Instance.LogInfo("Publishing dataset ...");
            PublishCommonData();
            PublishCorrelatedData();
        }

        private void PublishCommonData()
        {
            Logger.Instance.LogInfo("Publishing common data ...");

            // Requires a Common table with at least one row, which the DataSetBuilder constructor
            // always creates.
            DataRow commonDataRow = dataSet.Tables["Common"].Rows[0];

            foreach (DataColumn column in commonDataRow.Table.Columns)
            {
                response.Publish(column.ColumnName, commonDataRow[column.ColumnName]);
            }
        }

        private void PublishCorrelatedData()
        {
            Logger.Instance.LogInfo("Publishing correlated data ...");

            foreach (DataTable dataTable in dataSet.Tables)
            {
                if (dataTable.TableName != "Common")
                {
                    // With several columns, each row becomes a dictionary of column name to the
                    // value's string text, published as one item.
                    if (dataTable.Columns.Count > 1)
                    {
                        foreach (DataRow row in dataTable.Rows)
                        {
                            var results = row.Table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName, column => row[column.ColumnName].ToString());
                            response.Publish((IDictionary)results);
                        }
                    }
                    else
                    {
                        // With a single column, every row's value is published as a list under
                        // that column's name, so a table with zero rows publishes an empty range.
                        var results = dataTable.Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToList();
                        response.PublishRange(dataTable.Columns[0].ColumnName, results);
                    }
                }
            }
        }
    }
}
