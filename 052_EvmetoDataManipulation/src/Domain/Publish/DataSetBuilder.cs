/*
 * Builds a DataSet from one text and a list of Output definitions. Table 0, "Common", holds a
 * single row of uncorrelated values. A second, unnamed table holds correlated outputs side by
 * side, one row per value position. BuildSet fills Common from parsed selections first, then from
 * the name/value collection, then builds the correlated table. Because of that order, a parsed
 * column wins over a name/value entry with the same name. DataSetFilter and DataSetPublisher read
 * the "Common" table and the row this builder creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Evmeto.DataManipulation.Domain.Parsers;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Extensions;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetBuilder
    {
        private readonly DataSet _dataSet;
        /// <summary>
        /// Null when the two-argument constructor is used, which makes
        /// PopulateNameValueCollectionData do nothing.
        /// </summary>
        private readonly NameValueCollection _namedValueCollection;
        private readonly IEnumerable<Output> _outputs;
        private readonly string _text;

        public DataSetBuilder(IEnumerable<Output> outputs, string text, NameValueCollection namedValueCollection)
            : this(outputs, text)
        {
            _namedValueCollection = namedValueCollection;
        }

        /// <summary>
        /// One empty row is added at once, so every later write and read of Rows[0] finds a row
        /// even when no output fills it.
        /// </summary>
        public DataSetBuilder(IEnumerable<Output> outputs, string text)
        {
            _outputs = outputs;
            _text = text;
            _dataSet = new DataSet();
            var commonDataTable = new DataTable("Common");
            commonDataTable.Rows.Add(commonDataTable.NewRow());
            _dataSet.Tables.Add(commonDataTable);
        }

        /// <summary>
        /// Meant to be called once per builder. A second call adds the same column names again, and
        /// DataColumnCollection.Add throws on a duplicate name.
        /// </summary>
        public DataSet BuildSet()
        {
            PopulateCommonData();
            PopulateNameValueCollectionData();
            PopulateCorrelatedData();
            return _dataSet;
        }

        private void PopulateCommonData()
        {
            // populate the common data 
            var commonSelections = _outputs.Where(config => config.Correlated == LogicOptions.No &&
                                                            config.Select != "");
            foreach (var outputConfiguration in commonSelections)
            {
                // built is enumerated several times below, and each enumeration runs the parser
                // over the text again.
                var built = OutputParser.GetParser(outputConfiguration)
                                        .Parse(_text);

                // A single value gets a typed column. Zero values add no column at all.
                if (built.ToList().Count == 1)
                {
                    AddColumnToTable(_dataSet.Tables[0], GetFieldName(outputConfiguration), outputConfiguration.OutputOption);
                    AddValueToRow(_dataSet.Tables[0].Rows[0],
                                  built.FirstOrEmptyString(),
                                  GetFieldName(outputConfiguration),
                                  outputConfiguration.OutputOption,
                                  outputConfiguration.Format);
                }
                else if (built.ToList().Count > 1)
                {
                    var builder = new StringBuilder();
                    foreach (string item in built)
                    {
                        // The separator depends on the builder being non-empty, so a leading empty
                        // item is dropped without a separator. For example, "" and "b" give "b".
                        if (!string.IsNullOrEmpty(builder.ToString()))
                            builder.Append(";");

                        builder.Append(item);
                    }

                    _dataSet.Tables[0].Columns.Add(GetFieldName(outputConfiguration));
                    _dataSet.Tables[0].Rows[0][GetFieldName(outputConfiguration)] = builder;
                }
            }
        }

        private void PopulateCorrelatedData()
        {
            // build the field data
            var correlatedSelections = _outputs.Where(config => config.Correlated == LogicOptions.Yes)
                                               .Select(config => new
                                                                     {
                                                                         Id = config.Name,
                                                                         Values = OutputParser.GetParser(config)
                                                                                              .Parse(_text),
                                                                         OutputType = config.OutputOption,
                                                                         config.Format
                                                                     });

            // populate the correlated data table
            if (correlatedSelections.ToList().Count > 0)
            {
                // Created without a name. DataSet assigns a default table name on Add, and the
                // filter and publisher recognise this table only as "not Common".
                var correlatedDataTable = new DataTable();
                foreach (var outputConfiguration in correlatedSelections)
                {
                    AddColumnToTable(correlatedDataTable, outputConfiguration.Id, outputConfiguration.OutputType);
                }

                // The longest value list sets the row count. For example, output A with 3 values
                // and B with 1 give 3 rows, and B's cells in rows 2 and 3 come from
                // ElementAtOrEmptyString past the end of its list. If every list is empty, Max is
                // 0 and the table is added with no rows.
                var rowCount = correlatedSelections.Max(t => t.Values.Count());
                for (var rowCounter = 0; rowCounter < rowCount; rowCounter++)
                {
                    var row = correlatedDataTable.NewRow();
                    foreach (var outputConfiguration in correlatedSelections)
                    {
                        AddValueToRow(row,
                                      outputConfiguration.Values.ElementAtOrEmptyString(rowCounter),
                                      outputConfiguration.Id,
                                      outputConfiguration.OutputType,
                                      outputConfiguration.Format);
                    }
                    correlatedDataTable.Rows.Add(row);
                }
                _dataSet.Tables.Add(correlatedDataTable);
            }
        }

        /// <summary>
        /// Only outputs that are uncorrelated and have Select exactly "" are looked up, by Name.
        /// Missing or empty values are skipped, and so is a column already created by
        /// PopulateCommonData.
        /// </summary>
        private void PopulateNameValueCollectionData()
        {
            if (_namedValueCollection != null)
            {
                var commonSelections = _outputs.Where(config => config.Correlated == LogicOptions.No &&
                                                                config.Select == "");

                foreach (var outputConfiguration in commonSelections)
                {
                    string value = _namedValueCollection[GetFieldName(outputConfiguration)];

                    if (!string.IsNullOrEmpty(value) &&
                        !_dataSet.Tables[0].Columns.Contains(GetFieldName(outputConfiguration)))
                    {
                        _dataSet.Tables[0].Columns.Add(GetFieldName(outputConfiguration));
                        _dataSet.Tables[0].Rows[0][GetFieldName(outputConfiguration)] = value;
                    }
                }
            }
        }

        private static string GetFieldName(Output outputConfiguration)
        {
            return outputConfiguration.Name;
        }

        /// <summary>
        /// Number maps to Int64 and Date to DateTime; every other option gets a String column. Two
        /// outputs with the same Name in one table make Add throw.
        /// </summary>
        private void AddColumnToTable(DataTable table, string columnName, OutputOptions style)
        {
            var column = new DataColumn {ColumnName = columnName};
            if (style == OutputOptions.Number)
                column.DataType = Type.GetType("System.Int64");
            else if (style == OutputOptions.Date)
                column.DataType = Type.GetType("System.DateTime");
            else
                column.DataType = Type.GetType("System.String");

            table.Columns.Add(column);
        }

        private void AddValueToRow(DataRow row, string value, string columnName, OutputOptions style, string format)
        {
            if (style == OutputOptions.Number)
            {
                // An empty value becomes 0. Non-numeric text throws FormatException, and a value
                // beyond the Int64 range throws OverflowException.
                row[columnName] = string.IsNullOrEmpty(value) ? Convert.ToInt64("0") : Convert.ToInt64(value);
            }
            else if (style == OutputOptions.Date)
            {
                // An empty date leaves the cell DBNull.
                if (!string.IsNullOrEmpty(value))
                {
                    var culture = CultureInfo.InvariantCulture;
                    // Without a Format, the invariant "R" (RFC1123) pattern is required. Text that
                    // does not match the pattern exactly throws FormatException.
                    row[columnName] = DateTime.ParseExact(value, (string.IsNullOrEmpty(format) ? "R" : format), culture);
                }
            }
            else if (style == OutputOptions.String)
                row[columnName] = value;
            else
                row[columnName] = value;
        }
    }
}
