using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Data record extensions.
    /// </summary>
    public static class DataRecordExtensions
    {
        /// <summary>
        /// Converts the data row with CSV style.
        /// </summary>
        /// <param name="dataRecord">The data row.</param>
        /// <returns>System.String.</returns>
        public static string ToCsv( this IDataRecord dataRecord)
        {
            // Fields are joined with commas; quoting is handled per field by GeStringValues.
            return string.Join(",", dataRecord.GeStringValues().ToArray());
        }

        /// <summary>
        /// Returns the string values from this data record.
        /// </summary>
        /// <param name="dataRecord">The data record.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public static IEnumerable<string> GeStringValues(this IDataRecord dataRecord)
        {
            for (var i = 0; i < dataRecord.FieldCount; i++)
            {
                var value = dataRecord.GetValue(i);
                // GetValue returns DBNull rather than null for SQL nulls, and DBNull.ToString()
                // gives an empty string anyway.
                if (value == null)
                {
                    yield return string.Empty;
                }
                else
                {
                    var stringValue = value.ToString();
                    // Embedded quotes are doubled before enclosing, so a"b becomes "a""b".
                    if (stringValue.Contains("\""))
                        stringValue = stringValue.Replace("\"", "\"\"");

                    // Only fields that contain a comma, a quote, a carriage return or a line feed are quoted.
                    // A lone newline character also triggers quoting on Windows.
                    if (stringValue.Contains(",") || stringValue.Contains("\"") || stringValue.Contains("\r") || stringValue.Contains("\n"))
                        stringValue = stringValue.EncloseWith('\"');

                    yield return stringValue;
                }
            }
        }
    }
}
