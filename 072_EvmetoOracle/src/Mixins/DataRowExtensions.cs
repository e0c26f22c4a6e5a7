using System;
using System.Data;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Data row extensions.
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// Gets the specified value from the row.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataRow">The data row.</param>
        /// <param name="column">The column.</param>
        /// <returns>T, or the default value when the column does not exist.</returns>
        /// <exception cref="NullReferenceException"></exception>
        /// <exception cref="InvalidCastException"></exception>
        public static T? GetValue<T>(this DataRow dataRow, string column)
        {
            try
            {
                // A missing column gives ArgumentException and the default value. A type mismatch,
                // including a DBNull for a value type, still throws InvalidCastException.
                return (T)dataRow[column];
            }
            catch (ArgumentException)
            {
                return default(T);
            }
        }
    }
}
