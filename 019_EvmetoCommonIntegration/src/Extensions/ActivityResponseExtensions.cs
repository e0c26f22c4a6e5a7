using System;
using System.Collections;
using System.Data;
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IActivityResponse
    /// </summary>
    public static class ActivityResponseExtensions
    {
        /// <summary>
        /// Publish every row of a data table to the activity response.
        /// </summary>
        /// <param name="source">Activity response.</param>
        /// <param name="dataTable">Table whose rows are published.</param>
        /// <returns>The number of rows that were published to the response.</returns>
        public static int PublishTable(this IActivityResponse source, DataTable dataTable)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (dataTable == null)
            {
                throw new ArgumentNullException(nameof(dataTable));
            }

            // The returned count comes from PublishRows.
            return source.PublishRows(dataTable.Rows);
        }

        /// <summary>
        /// Publish each row of a row collection to the activity response.
        /// </summary>
        /// <param name="source">Activity response.</param>
        /// <param name="rows">Rows to publish.</param>
        /// <returns>The number of rows that were published to the response.</returns>
        public static int PublishRows(this IActivityResponse source, DataRowCollection rows)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (rows == null)
            {
                throw new ArgumentNullException(nameof(rows));
            }

            // The count is kept by hand because the loop goes over every row, and the result
            // equals rows.Count after a full pass.
            var index = 0;
            foreach (DataRow row in rows)
            {
                // Each row is published as a separate result. If an exception occurs partway,
                // earlier rows stay published.
                source.PublishRow(row);
                index++;
            }

            return index;
        }

        /// <summary>
        /// Publish a single data row to the activity response.
        /// </summary>
        /// <param name="source">Activity response.</param>
        /// <param name="dataRow">Row to publish.</param>
        public static void PublishRow(this IActivityResponse source, DataRow dataRow)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (dataRow == null)
            {
                throw new ArgumentNullException(nameof(dataRow));
            }

            // The row is turned into a dictionary keyed by column, and that dictionary is
            // published.
            source.Publish((IDictionary)dataRow.ToDictionary());
        }
    }
}
