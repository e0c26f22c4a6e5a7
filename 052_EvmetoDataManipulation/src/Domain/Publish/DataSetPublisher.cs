/*
 * Turns the DataSet built by DataSetBuilder into a single PSObject. Each Common column becomes a
 * note property holding a string array, and each other table becomes a "Correlated" property. That
 * property holds a list of PSObjects, one per row, with string values. CorrelatedSetCount counts
 * the correlated rows published.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetPublisher
    {
        private readonly DataSet _dataSet;

        public DataSetPublisher(DataSet dataSet)
        {
            _dataSet = dataSet;
            CorrelatedSetCount = 0;
        }

        /// <summary>
        /// Not reset by PublishSet, so calling it twice on one publisher counts the rows twice.
        /// </summary>
        public int CorrelatedSetCount { get; set; }

        public PSObject PublishSet()
        {
            var result = new PSObject();
            PublishCommonData(result);
            PublishCorrelatedData(result);
            return result;
        }

        private void PublishCommonData(PSObject result)
        {
            var dataRow = _dataSet.Tables["Common"].Rows[0];

            foreach (DataColumn column in dataRow.Table.Columns)
            {
                // Values are split on ";" to undo the joining in DataSetBuilder. For example,
                // "a;b" gives two items and "x" gives one. An empty or DBNull cell gives one empty
                // string, and a single value that itself contains ";" is split as well.
                string[] values = (dataRow[column.ColumnName]).ToString().Split(';');
                var note = new PSNoteProperty(column.ColumnName, values);
                result.Properties.Add(note);
            }
        }

        private void PublishCorrelatedData(PSObject result)
        {
            foreach (DataTable table in _dataSet.Tables)
            {
                if (table.TableName != "Common")
                {
                    var correlatedSet = new List<PSObject>();

                    foreach (DataRow row in table.Rows)
                    {
                        var correlatedRow = new PSObject();

                        foreach (DataColumn column in row.Table.Columns.Cast<DataColumn>())
                        {
                            // Cells are stringified: DBNull gives an empty string, and DateTime
                            // and Int64 values are formatted with the current culture.
                            var note = new PSNoteProperty(column.ColumnName, (row[column.ColumnName]).ToString());
                            correlatedRow.Properties.Add(note);
                        }
                        correlatedSet.Add(correlatedRow);
                        CorrelatedSetCount++;
                    }

                    var correlatedNote = new PSNoteProperty("Correlated", correlatedSet);
                    result.Properties.Add(correlatedNote);
                }
            }
        }
    }
}
