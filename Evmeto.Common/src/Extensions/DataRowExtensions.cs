using System;
using System.Collections.Generic;
using System.Data;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Extensions for use with <see cref="DataRow"/> instances.
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// Converts the row to a dictionary keyed by column name, holding the row's values as they are.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static IDictionary<string, object> ToDictionary(this DataRow source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            var values = new Dictionary<string, object>();
            foreach (DataColumn column in source.Table.Columns)
                values[column.ColumnName] = source[column];

            return values;
        }
    }
}
