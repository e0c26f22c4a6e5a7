/*
 * Publishes a built and filtered DataSet through an IActivityResponse. Each column of the Common
 * row is published as a single value. Each other table is then published either row by row as
 * correlated dictionaries or, when it has one column, as a range under that column's name.
 * CorrelatedSetCount counts the dictionaries published.
 */
using System.Data;
using System.Linq;
using Evmeto.DataManipulation.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetPublisher
    {
        private readonly DataSet dataSet;
        private readonly IActivityResponse response;

        public DataSetPublisher(DataSet dataSet, IActivityResponse response)
        {
            this.dataSet = dataSet;
            this.response = response;

            CorrelatedSetCount = 0;
        }

        public int CorrelatedSetCount { get; set; }

        public void PublishSet()
        {
            Logger.Instance.LogInfo("Publishing dataset ...");

            PublishCommonData();
            PublishCorrelatedData();
        }

        private void PublishCommonData()
        {
            Logger.Instance.LogInfo("Publishing common data ...");

            // Expects a table named Common with at least one row, as DataSetBuilder creates.
            // Values go out as their stored objects, DBNull included.
            var commonRow = dataSet.Tables["Common"].Rows[0];

            foreach (DataColumn column in commonRow.Table.Columns)
            {
                var value = commonRow[column.ColumnName];
                response.Publish(column.ColumnName, value);
            }
        }

        private void PublishCorrelatedData()
        {
            Logger.Instance.LogInfo("Publishing correlated data ...");

            foreach (DataTable table in dataSet.Tables)
            {
                if (table.TableName != "Common")
                {
                    if (table.Columns.Count > 1)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            // All data in a row is correlated
                            var newDict = row.Table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName,
                                                                                            column => row[column.ColumnName].ToString());

                            // Cells were converted with ToString, so an unset DBNull cell
                            // publishes as an empty string and an Int64 42 as "42".
                            response.Publish(newDict);
                            // Counts rows across all multi-column tables. It is never reset, so a
                            // second PublishSet adds to the earlier total.
                            CorrelatedSetCount++;
                        }
                    }
                    else
                    {
                        // Where a single item is expected, but multiple
                        // values have been generated, we have to use
                        // PublishRange

                        var range = table.Rows.Cast<DataRow>().Select(row => row[0].ToString()).ToList();
                        response.PublishRange(table.Columns[0].ColumnName, range);
                    }
                }
            }
        }
    }
}
