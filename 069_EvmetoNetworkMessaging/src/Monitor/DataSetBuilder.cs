/*
 * Builds a DataSet from a text body, a set of output definitions and an optional
 * NameValueCollection, ready to be filtered and published. BuildSet first fills the single-row
 * table named Common from parser matches of uncorrelated outputs that have a Select. It then adds
 * query values for uncorrelated outputs without one. Last, it adds one unnamed table for
 * correlated outputs, with one column per output and one row per match index. Each output's style
 * sets its column as Int64, DateTime or String, and AddValueToRow converts the text to match.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evmeto.NetworkMessaging.Publish;
using Evmeto.NetworkMessaging.Configuration;
using System.Collections.Specialized;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class DataSetBuilder
    {
        private readonly DataSet dataSet;
        private readonly IEnumerable<CustomOutput> outputs;
        private readonly string text;
        private readonly NameValueCollection namedValueCollection;

        /// <summary>
        /// Chains to the two-argument constructor, so the Common table exists before the collection
        /// is stored. The two-argument form leaves namedValueCollection null, which makes the query
        /// step a no-op.
        /// </summary>
        public DataSetBuilder(IEnumerable<CustomOutput> outputs, string text, NameValueCollection namedValueCollection) 
            : this (outputs, text)
        {
            this.namedValueCollection = namedValueCollection;
        }

        public DataSetBuilder(IEnumerable<CustomOutput> outputs, string text)
        {
            this.outputs = outputs;
            this.text = text;

            dataSet = new DataSet();

            // A dataset requires at least one attached Table, otherwise we can't add 
            // additional tables to the collection
            DataTable commonTable = new DataTable("Common");
            // This lone row holds every Common value, because both populate steps write through
            // Tables[0].Rows[0].
            DataRow row = commonTable.NewRow();
            commonTable.Rows.Add(row);
            dataSet.Tables.Add(commonTable);
        }

        public DataSet BuildSet()
        {
            Logger.Instance.LogInfo("Building dataset ...");
            // Parsed Common values come before query values, so a query value whose name already
            // has a column is skipped by the Contains check in PopulateNameValueCollectionData.
            PopulateCommonData();
            PopulateNameValueCollectionData();
            PopulateCorrelatedData();
            return dataSet;
        }

        private void PopulateCommonData()
        {
            Logger.Instance.LogInfo("Building common data ...");

            // Anything that is not specifically marked as correlated, and which
            // has a Select, should be added to the common dataset
            foreach (var config in outputs.Where(config => config.Correlated == YesNoType.No && config.Select != ""))
            {
                var parser = OutputParser.GetParser(config);

                var matches = parser.Parse(text);
                // Exactly one match gives a typed column and a converted value. Several matches
                // are joined into one cell, and zero matches add no column.
                if (matches.ToList().Count == 1)
                {
                    AddColumnToTable(dataSet.Tables[0], GetFieldName(config), config.Style);
                    AddValueToRow(dataSet.Tables[0].Rows[0], matches.FirstOrEmptyString(), GetFieldName(config), config.Style, config.Format);
                }
                else if (matches.ToList().Count > 1)
                {
                    // Matches are joined with semicolons, so "a", "b", "c" becomes "a;b;c". The
                    // separator depends on the buffer being non-empty, so with "" then "b" the
                    // result is "b".
                    var buffer = new StringBuilder();
                    foreach (var match in matches)
                    {
                        if (!string.IsNullOrEmpty(buffer.ToString()))
                        {
                            buffer.Append(";");
                        }
                        buffer.Append(match);
                    }

                    dataSet.Tables[0].Columns.Add(GetFieldName(config));
                    dataSet.Tables[0].Rows[0][GetFieldName(config)] = buffer;
                }
            }
        }

        private void PopulateCorrelatedData()
        {
            Logger.Instance.LogInfo("Building corrulated data ...");

            // Anything which is specifically marked as correlated should be added to the 
            // correlated dataset
            var convertedOutputs = outputs.Where(config => config.Correlated == YesNoType.Yes).Select(config => new
            {
                Values = OutputParser.GetParser(config).Parse(text),
                config.Style,
                config.Format,
                Id = config.Name,
            });

            // convertedOutputs is a deferred query. ToList, each foreach and Max all re-run the
            // Select, which creates a new parser and parses the text again.
            if (convertedOutputs.ToList().Count > 0)
            {
                // This table is never given a name. The filter and the publisher recognise it only
                // because its name is not Common.
                DataTable dataTable = new DataTable();

                foreach (var outputConfig in convertedOutputs)
                {
                    AddColumnToTable(dataTable, outputConfig.Id, outputConfig.Style);
                }

                // The row count is the longest match list, and shorter lists are padded through
                // ElementAtOrEmptyString. For example, with outputs of 3 and 1 matches there are 3
                // rows, and the second output's rows 2 and 3 get an empty string. That empty
                // string becomes 0 for Number, leaves DBNull for Date and stays empty for String.
                var numberRows = convertedOutputs.Max(t => t.Values.Count());

                for (int i = 0; i < numberRows; i++)
                {
                    DataRow row = dataTable.NewRow();

                    foreach (var outputConfig in convertedOutputs)
                    {
                        AddValueToRow(row, outputConfig.Values.ElementAtOrEmptyString(i), outputConfig.Id, outputConfig.Style, outputConfig.Format);
                    }

                    dataTable.Rows.Add(row);
                }

                dataSet.Tables.Add(dataTable);
            }
        }

        private void PopulateNameValueCollectionData()
        {
            Logger.Instance.LogInfo("Building query data ...");

            // The collection is null when the builder was made with the two-argument constructor.
            if(namedValueCollection != null)
            {
                // Anything that is not specifically marked as correlated, and which
                // has no Select, is taken from the query values into the common dataset
                foreach (var config in outputs.Where(config => config.Correlated == YesNoType.No && config.Select == ""))
                {
                    string matches = namedValueCollection[GetFieldName(config)];

                    // Missing or empty query values are skipped, and a name that is already a
                    // Common column is never overwritten.
                    if (!string.IsNullOrEmpty(matches) && !dataSet.Tables[0].Columns.Contains(GetFieldName(config)))
                    {
                        dataSet.Tables[0].Columns.Add(GetFieldName(config));
                        dataSet.Tables[0].Rows[0][GetFieldName(config)] = matches;
                    }
                }
            }
        }

        private static string GetFieldName(CustomOutput outputConfiguration)
        {
            return outputConfiguration.Name;
        }

        /// <summary>
        /// The column type comes from the style: Number maps to Int64, Date to DateTime, and every
        /// other style to String.
        /// </summary>
        private void AddColumnToTable(DataTable table, string columnName, OutputStyle style)
        {
            var column = new DataColumn(columnName);

            // Set column style based on defaults and orchestrator subscription choices
            if (style == OutputStyle.Number)
            {
                column.DataType = System.Type.GetType("System.Int64");
            }
            else if (style == OutputStyle.Date)
            {
                column.DataType = System.Type.GetType("System.DateTime");
            }
            else
            {
                column.DataType = System.Type.GetType("System.String");
            }

            table.Columns.Add(column);
        }

        private void AddValueToRow(DataRow row, string value, string columnName, OutputStyle style, string format)
        {
            // An empty Number stores 0, while non-numeric text makes Convert.ToInt64 throw a
            // FormatException and stops the build.
            if (style == OutputStyle.Number)
            {
                if (string.IsNullOrEmpty(value))
                {
                    row[columnName] = Convert.ToInt64("0");
                }
                else
                {
                    row[columnName] = Convert.ToInt64(value);
                }
            }
            else if (style == OutputStyle.Date)
            {
                // An empty Date leaves the cell DBNull. Otherwise ParseExact uses the output's
                // format, or "R" (the RFC1123 pattern) when the format is empty, with the
                // invariant culture, and throws if the text does not fit.
                if (!string.IsNullOrEmpty(value))
                {
                    var culture = System.Globalization.CultureInfo.InvariantCulture;

                    row[columnName] = DateTime.ParseExact(value, string.IsNullOrEmpty(format) ? "R" : format, culture);
                }
            }
            else if (style == OutputStyle.String)
            {
                // String and any other style both store the text unchanged.
                row[columnName] = value;
            }
            else
            {
                row[columnName] = value;
            }
        }
    }
}
