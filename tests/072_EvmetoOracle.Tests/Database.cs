using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

/// <summary>
/// What the tests' Oracle listener answers: the catalog and schema queries from the tables it holds, each other
/// command from Answer; every command is logged as sent (text, type, parameters).
/// </summary>
public sealed class Database : IDisposable
{
    readonly IDisposable _registration;
    /// <summary>
    /// Case-insensitive so names cut from SQL text match whatever case the code under test used.
    /// </summary>
    public readonly Dictionary<string, DataTable> Tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
    public readonly List<(string Text, CommandType Type, Dictionary<string, object> Parameters)> Log = new List<(string, CommandType, Dictionary<string, object>)>();
    /// <summary>
    /// Any other command answers 1 unless a test replaces this.
    /// </summary>
    public Func<OracleCommand, object> Answer = command => 1;

    public Database(string host = "127.0.0.1", int port = 1521, string service = "ORCL") =>
        _registration = OracleListener.Register(host, port, service, Execute);

    public void Dispose() => _registration.Dispose();

    public DataTable Table(string name, params (string Name, Type Type, OracleDbType? Provider, bool Nullable)[] columns)
    {
        var table = new DataTable(name);
        foreach (var c in columns)
        {
            var column = table.Columns.Add(c.Name, c.Type);
            column.AllowDBNull = c.Nullable;
            // The provider type is kept on the column for code that reads it back from the schema.
            if (c.Provider != null) column.ExtendedProperties["OracleDbType"] = c.Provider.Value;
        }
        return Tables[name] = table;
    }

    public static DataTable Rows(string[] names, params object[][] rows)
    {
        var table = new DataTable();
        for (var i = 0; i < names.Length; i++)
            table.Columns.Add(names[i], rows.Select(r => r[i]).FirstOrDefault(v => v != DBNull.Value)?.GetType() ?? typeof(string));
        foreach (var row in rows) table.Rows.Add(row);
        return table;
    }

    /// <summary>
    /// Leaves out name checks and table reads, keeping only the commands a test asserts on.
    /// </summary>
    public IEnumerable<(string Text, CommandType Type, Dictionary<string, object> Parameters)> Data =>
        Log.Where(c => !c.Text.Contains("DBMS_ASSERT") && !c.Text.StartsWith("SELECT * FROM"));

    object Execute(OracleCommand command, CommandBehavior behavior)
    {
        // Logged before answering, so a command that then fails is still recorded.
        Log.Add((command.CommandText, command.CommandType, command.Parameters.Cast<OracleParameter>().ToDictionary(p => p.ParameterName, p => p.Value)));
        var text = command.CommandText;
        if (text.Contains("DBMS_ASSERT.SQL_OBJECT_NAME"))
        {
            var name = (string)command.Parameters[0].Value;
            // An unknown name fails as the server would, with ORA-44002.
            if (!Tables.ContainsKey(name)) throw new OracleException(44002, "ORA-44002: invalid object name");
            return Rows(new[] { "NAME" }, new object[] { name });
        }
        // 14 is the length of "SELECT * FROM ", so the rest is the table name; an unknown table
        // throws KeyNotFoundException.
        if (text.StartsWith("SELECT * FROM ")) return Tables[text.Substring(14)];
        // Both catalog queries come from the same sorted rows under one fixed owner; the
        // USER_TABLES form keeps only TABLE_NAME.
        if (text.StartsWith("SELECT TABLE_NAME FROM USER_TABLES") || text.StartsWith("SELECT OWNER, TABLE_NAME FROM ALL_TABLES"))
            return Rows(new[] { "OWNER", "TABLE_NAME" }, Tables.Keys.OrderBy(k => k).Select(k => new object[] { "SCOTT", k }).ToArray())
                .DefaultView.ToTable(false, text.Contains("OWNER") ? new[] { "OWNER", "TABLE_NAME" } : new[] { "TABLE_NAME" });
        return Answer(command);
    }
}
