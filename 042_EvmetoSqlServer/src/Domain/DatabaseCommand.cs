/*
 * Runs text commands against SQL Server using the connection string from DatabaseSettings. Each
 * call opens its own connection, builds a command with the given timeout and optional input
 * parameters, runs it, and then disposes the command and the connection. No connection is shared
 * between calls, so each call stands alone.
 */
namespace Evmeto.SqlServer.Domain;

using System.Collections.Generic;
using System;
using Microsoft.Data.SqlClient;
using System.Data;


public sealed class DatabaseCommand
{
    /// <summary>
    /// In seconds; used whenever a caller passes no timeout.
    /// </summary>
    private const int DefaultCommandTimeout = 30;

    private readonly DatabaseSettings _settings;

    public DatabaseCommand(DatabaseSettings settings) => _settings = settings ?? throw new ArgumentNullException();

    public int ExecuteNonQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null)
    {
        using (var connection = CreateConnection())
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = commandTimeout ?? DefaultCommandTimeout;
                command.CommandText = commandText;

                if (parameters is not null)
                {
                    command.AddInputParameters(parameters);
                }

                return command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// This is a lazy iterator: nothing connects until enumeration starts, and the connection stays
    /// open until the loop ends or the enumerator is disposed. Each item is the same reader
    /// positioned on the next row, so read its values, for example with ToPsObject, before moving
    /// on.
    /// </summary>
    public IEnumerable<IDataRecord> ExecuteQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null)
    {
        using (var connection = CreateConnection())
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandTimeout = commandTimeout ?? DefaultCommandTimeout;
                command.CommandText = commandText;

                if (parameters is not null)
                {
                    command.AddInputParameters(parameters);
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return reader;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first column of the first row, or null when the query yields no rows.
    /// </summary>
    public object ExecuteScaler(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null)
    {
        using (var connection = CreateConnection())
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandTimeout = commandTimeout ?? DefaultCommandTimeout;
                command.CommandType = CommandType.Text;
                command.CommandText = commandText;

                if (parameters is not null)
                {
                    command.AddInputParameters(parameters);
                }

                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// The connection is opened here, so callers receive it ready to use and are responsible for
    /// disposing it.
    /// </summary>
    private SqlConnection CreateConnection()
    {
        var InnerHandleToConnection = new SqlConnection(_settings.ConnectionString);
        InnerHandleToConnection.Open();

        return InnerHandleToConnection;
    }
}
