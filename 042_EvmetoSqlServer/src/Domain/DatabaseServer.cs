/*
 * Answers server-level questions. ListDatabaseNames queries sys.databases over the configured
 * connection. The table, view and procedure calls each build a FluentDatabase for the named
 * database and delegate to it, so every such call works on fresh settings for that one catalog.
 */
namespace Evmeto.SqlServer.Domain;

using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;


[System.Serializable]
public class DatabaseServer : System.MarshalByRefObject, IDatabaseServer
{
    private readonly DatabaseSettings _settings;

    public DatabaseServer(DatabaseSettings settings) => _settings = settings;

    /// <summary>
    /// Uses _settings as given, so the query runs in whatever catalog the settings name, or in the
    /// login's default database when they name none.
    /// </summary>
    public List<string> ListDatabaseNames()
    {
        var Result = new List<string>();

        using (var HandleToDatabases = CreateConnection())
        {
            using (var InnerHandleToCommand = HandleToDatabases.CreateCommand())
            {
                InnerHandleToCommand.CommandText = "SELECT name from sys.databases";
                using (var InnerHandleToReader = InnerHandleToCommand.ExecuteReader())
                {
                    while (InnerHandleToReader.Read())
                    {
                        Result.Add(InnerHandleToReader.GetString(0));
                    }
                }
            }
        }

        return Result;
    }

    public List<string> ListTableAndViewNames(string databaseName) => GetDatabase(databaseName).ListTableAndViewNames().ToList();

    public SchemaTable GetSchemaTable(string databaseName, string tableName, bool alwaysEncrypted = false) => GetDatabase(databaseName, alwaysEncrypted).GetSchemaTable(tableName);

    public List<string> ListProcedureNames(string databaseName) => GetDatabase(databaseName).ListProcedureNames().ToList();

    public ProcedureInfo GetProcedure(string databaseName, string procedureName) => GetDatabase(databaseName).GetProcedure(procedureName);

    /// <summary>
    /// Works on a clone so the shared settings keep their own catalog and encryption flag. Only
    /// GetSchemaTable passes alwaysEncrypted; the other callers get false.
    /// </summary>
    private IFluentDatabase GetDatabase(string databaseName, bool alwaysEncrypted = false)
    {
        var availableSettings = _settings.Clone();
        availableSettings.InitialCatalog = databaseName;
        availableSettings.AlwaysEncrypted = alwaysEncrypted;

        return new FluentDatabase(availableSettings);
    }

    private SqlConnection CreateConnection()
    {
        var InnerHandleToConnection = new SqlConnection(_settings.ConnectionString);
        InnerHandleToConnection.Open();

        return InnerHandleToConnection;
    }
}
