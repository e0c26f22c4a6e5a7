/*
 * Builds a DataSet from parsed text for publishing. A single-row table named Common at index 0
 * holds uncorrelated values, and one more table holds correlated values row by row. BuildSet first
 * fills the Common row from outputs that have a Select expression, then adds name-value entries
 * for outputs with an empty Select, then builds the correlated table. Each output's parser comes
 * from OutputParser.GetParser, and column types and conversions follow its OutputOption.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using Evmeto.DataManipulation.Domain.Parsers;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Log;

namespace Evmeto.DataManipulation.Domain.Publish
{
    public class DataSetBuilder
    {
        private readonly DataSet dataSet;
        private readonly NameValueCollection namedValueCollection;
        private readonly IEnumerable<Output> outputs;
        private readonly string text;

        public DataSetBuilder(IEnumerable<Output> outputs, string text, NameValueCollection namedValueCollection)
            : this(outputs, text)
        {
            this.namedValueCollection = namedValueCollection;
        }

        public DataSetBuilder(IEnumerable<Output> outputs, string text)
        {
            this.outputs = outputs;
            this.text = text;

            dataSet = new DataSet();
            var commonDataTable = new DataTable("Common");
            // The Common table gets one empty row here, so every later step can write to
            // Tables[0].Rows[0].
            commonDataTable.Rows.Add(commonDataTable.NewRow());

            dataSet.Tables.Add(commonDataTable);
        }

        /// <summary>
        /// Call once per builder: a second call would add the same Common columns again, and adding
        /// an existing column name throws DuplicateNameException.
        /// </summary>
        public DataSet BuildSet()
        {
            Logger.Instance.LogInfo("Building dataset ...");
            
            PopulateCommonData();
            PopulateNameValueCollectionData();
            PopulateCorrelatedData();

            return dataSet;
        }

        private void PopulateCommonData()
        {
            Logger.Instance.LogInfo("Building common data ...");

            // Only uncorrelated outputs with a non-empty Select are parsed here; outputs with an
            // empty Select are left to PopulateNameValueCollectionData.
            var commonOutputConfigurations = outputs.Where(config => config.Correlated == LogicOptions.No && config.Select != "");
            foreach (var outputConfiguration in commonOutputConfigurations)
            {
                // Handle single item output
                var values = OutputParser.GetParser(outputConfiguration).Parse(text);
                // Parse is lazy, so each ToList, FirstOrEmptyString and the foreach below
                // enumerates and parses again. Zero values add no column at all.
                if (values.ToList().Count == 1)
                {
                    AddColumnToTable(dataSet.Tables[0], GetFieldName(outputConfiguration), outputConfiguration.OutputOption);
                    AddValueToRow(dataSet.Tables[0].Rows[0], values.FirstOrEmptyString(), GetFieldName(outputConfiguration), outputConfiguration.OutputOption, outputConfiguration.Format);
                }
                else if (values.ToList().Count > 1)
                {
                    // Handle multiple items output as
                    // a semi-colon separated string
                    var stringBuilder = new System.Text.StringBuilder();
                    // Values a, b, c become "a;b;c". A separator is added only once the builder
                    // holds text, so a leading empty value adds none: "" then x gives "x".
                    foreach (string value in values)
                    {
                        if (!string.IsNullOrEmpty(stringBuilder.ToString()))
                        {
                            stringBuilder.Append(";");
                        }
                        stringBuilder.Append(value);
                    }

                    // This column is untyped, so it defaults to string whatever the OutputOption
                    // is. Name must not already be a column, or Add throws.
                    dataSet.Tables[0].Columns.Add(GetFieldName(outputConfiguration));
                    dataSet.Tables[0].Rows[0][GetFieldName(outputConfiguration)] = stringBuilder;
                }
            }
        }

        private void PopulateCorrelatedData()
        {
            Logger.Instance.LogInfo("Building correlated data ...");

            // Takes outputs with Correlated Yes, whatever their Select. The query is lazy: every
            // ToList, foreach and Max below re-creates the parsers and parses text again.
            var correlatedOutputConfigurations = outputs.Where(config => config.Correlated == LogicOptions.Yes).Select(config =>
                                                                                                   new
                                                                                                   {
                                                                                                       Id = config.Name,
                                                                                                       Values = OutputParser.GetParser(config).Parse(text),
                                                                                                       OutputType = config.OutputOption,
                                                                                                       config.Format
                                                                                                   });

            if (correlatedOutputConfigurations.ToList().Count > 0)
            {
                // The unnamed table gets a default name when it is added to the DataSet; the
                // filter and publisher tell it apart only because its name is not Common.
                var table = new DataTable();

                foreach (var config in correlatedOutputConfigurations)
                {
                    AddColumnToTable(table, config.Id, config.OutputType);
                }

                // There is one row per index, up to the longest value list: outputs with 3, 1 and
                // 2 values give 3 rows. Indexes past a shorter list take ElementAtOrEmptyString's
                // result.
                var correlatedSets = correlatedOutputConfigurations.Max(t => t.Values.Count());
                for (var i = 0; i < correlatedSets; i++)
                {
                    var newRow = table.NewRow();

                    foreach (var config in correlatedOutputConfigurations)
                    {
                        AddValueToRow(
                                      newRow,
                                      config.Values.ElementAtOrEmptyString(i),
                                      config.Id,
                                      config.OutputType,
                                      config.Format);
                    }

                    table.Rows.Add(newRow);
                }

                dataSet.Tables.Add(table);
            }
        }

        private void PopulateNameValueCollectionData()
        {
            Logger.Instance.LogInfo("Building query data ...");

            if (namedValueCollection != null)
            {
                // Outputs with an empty Select take their value from the collection entry keyed by
                // Name. Empty entries, and names already used as columns, are skipped.
                var queryOutputConfigurations = outputs.Where(config => config.Correlated == LogicOptions.No && config.Select == "");
                foreach (var outputConfiguration in queryOutputConfigurations)
                {
                    var nvcValue = namedValueCollection[GetFieldName(outputConfiguration)];

                    if (!string.IsNullOrEmpty(nvcValue) && !dataSet.Tables[0].Columns.Contains(GetFieldName(outputConfiguration)))
                    {
                        dataSet.Tables[0].Columns.Add(GetFieldName(outputConfiguration));
                        dataSet.Tables[0].Rows[0][GetFieldName(outputConfiguration)] = nvcValue;
                    }
                }
            }
        }

        private static string GetFieldName(Output outputConfiguration)
        {
            return outputConfiguration.Name;
        }

        /// <summary>
        /// Number maps to Int64, Date to DateTime and anything else to String; the type decides
        /// what AddValueToRow must store.
        /// </summary>
        private void AddColumnToTable(DataTable table, string columnName, OutputOptions style)
        {
            var column = new DataColumn(columnName);

            if (style == OutputOptions.Number)
            {
                column.DataType = Type.GetType("System.Int64");
            }
            else if (style == OutputOptions.Date)
            {
                column.DataType = Type.GetType("System.DateTime");
            }
            else
            {
                column.DataType = Type.GetType("System.String");
            }

            table.Columns.Add(column);
        }

        private void AddValueToRow(DataRow row, string value, string columnName, OutputOptions style, string format)
        {
            if (style == OutputOptions.Number)
            {
                // Empty text maps to 0. Other text goes through Convert.ToInt64, which throws
                // FormatException on text such as "12a" and OverflowException above
                // Int64.MaxValue.
                if (string.IsNullOrEmpty(value))
                {
                    row[columnName] = Convert.ToInt64("0");
                }
                else
                {
                    row[columnName] = Convert.ToInt64(value);
                }
            }
            else if (style == OutputOptions.Date)
            {
                // An empty date leaves the cell unset, so it stays DBNull.
                if (!string.IsNullOrEmpty(value))
                {
                    var enGb = System.Globalization.CultureInfo.InvariantCulture;
                    // Without a Format, the value must match the standard "R" pattern exactly
                    // under the invariant culture; a mismatch makes ParseExact throw
                    // FormatException.
                    var dateTimeFormat = string.IsNullOrEmpty(format) ? "R" : format;

                    row[columnName] = DateTime.ParseExact(value, dateTimeFormat, enGb);
                }
            }
            else if (style == OutputOptions.String)
            {
                row[columnName] = value;
            }
            else
            {
                row[columnName] = value;
            }
        }
    }
}
