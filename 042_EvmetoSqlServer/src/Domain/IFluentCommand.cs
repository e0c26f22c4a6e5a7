using System.Collections.Generic;
using System.Data;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction over a fluent API that allows a user to
    /// configure a command that can executed against a database.
    /// </summary>
    public interface IFluentCommand
    {
        /// <summary>
        /// Executes the configured command against the database. It returns the number of rows affected by the command.
        /// </summary>
        /// <returns>
        /// the number of rows affected by the command executed against the database
        /// </returns>
        int ExecuteNonQuery();

        /// <summary>
        /// Executes the command as a query against the database and returns the result set as result
        /// </summary>
        /// <param name="commandText">
        /// The query text.
        /// </param>
        /// <returns>
        /// query result.
        /// </returns>
        IEnumerable<IDataRecord> ExecuteQuery(string commandText);

        /// <summary>
        /// Executes a command as a scaler function against the database and returns the result of the query
        /// </summary>
        /// <returns>
        /// the result of the query
        /// </returns>
        object ExecuteScaler(string commandText);
    }
}
