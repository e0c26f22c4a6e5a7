using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Evmeto.IntegrationPack.SqlServer.Activities;
using Evmeto.IntegrationPack.SqlServer.Data;
using Evmeto.IntegrationPack.SqlServer.Domain;
using Evmeto.IntegrationPack.SqlServer.Exceptions;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Evmeto.SqlServer.Domain;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Stands where the SQL Server connection would: each command the pack configures is recorded
/// (text and parameters), and queries answer with the rows the test gives.
/// </summary>
internal class RecordingGateway : IDatabaseGateway
{
    public readonly Dictionary<string, SchemaTable> Tables = new Dictionary<string, SchemaTable>();
    public readonly List<SqlCommand> Commands = new List<SqlCommand>();
    public DataTable Rows = new DataTable();
    public object Scalar;
    public int Affected;
    public ProcedureResult Procedure;

    public int CommandTimeout { get; set; }

    public SqlCommand Last => Commands.Last();

    public static SchemaTable Table(string name, params (string Name, SqlDbType Type, bool Identity)[] columns)
    {
        var table = new SchemaTable(name);
        foreach (var column in columns)
        {
            table.Add(new ColumnInfo(column.Name, column.Type.ToDataType())
            {
                TableName = name, ProviderType = column.Type, Identity = column.Identity, IsSearchable = column.Type.IsSearchingSupported()
            });
        }
        return table;
    }

    /// <summary>
    /// Nothing runs against a server: the pack's CommandBuilder fills a fresh SqlCommand, which is
    /// stored in call order so Last is always the newest.
    /// </summary>
    private SqlCommand Record(Action<ICommandBuilder> configure)
    {
        var command = new SqlCommand();
        configure(new CommandBuilder(command));
        Commands.Add(command);
        return command;
    }

    public int ExecuteNonQuery(Action<ICommandBuilder> configureDelegate) { Record(configureDelegate); return Affected; }
    public object ExecuteScaler(Action<ICommandBuilder> configureDelegate) { Record(configureDelegate); return Scalar; }

    public IEnumerable<IDataRecord> ExecuteQuery(Action<ICommandBuilder> configureDelegate)
    {
        Record(configureDelegate);
        // ToList reads every row before returning, so callers get a finished list rather than a
        // live reader.
        return Rows.CreateDataReader().Cast<IDataRecord>().ToList();
    }

    public IEnumerable<IDataRecord> ExecuteMonitor(Func<DataRow, object> selectIdentityDelegate, Action<ICommandBuilder> configureSelectDelegate, Action<ICommandBuilder, IList<object>> configureUpdateDelegate)
    {
        Record(configureSelectDelegate);
        // Identities come from the test rows through the activity's own selector. The marking
        // update is recorded only when at least one row matched, so an empty result leaves just
        // the select.
        var ids = Rows.Rows.Cast<DataRow>().Select(selectIdentityDelegate).ToList();
        if (ids.Count > 0)
            Record(command => configureUpdateDelegate(command, ids));
        return Rows.CreateDataReader().Cast<IDataRecord>().ToList();
    }

    public SchemaTable GetSchemaTable(string tableName) => Tables[tableName];
    /// <summary>
    /// The query text is recorded as the command, and each row comes back as one CSV line built by
    /// ToCsv.
    /// </summary>
    public IEnumerable<string> RunQuery(string query) { Commands.Add(new SqlCommand(query)); return Rows.CreateDataReader().Cast<IDataRecord>().Select(r => r.ToCsv()).ToList(); }
    public ProcedureResult RunProcedure(string name, IInputCollection inputs) { Commands.Add(new SqlCommand(name)); return Procedure; }
    public IEnumerable<string> GetTableNames() => Tables.Keys;
    public IEnumerable<string> GetViewAndTableNames() => Tables.Keys;
    public IEnumerable<string> GetProcedureNames() => throw new NotSupportedException();
    public IEnumerable<string> GetProcedureAndFunctionNames() => throw new NotSupportedException();
    public ProcedureInfo GetProcedure(string name) => throw new NotSupportedException();
    public IEnumerable<string> GetDatabaseNames() => throw new NotSupportedException();
    public SqlConnection CreateConnection() => throw new NotSupportedException();
}

public class SqlServerPackTests
{
    private readonly RecordingGateway gateway = new RecordingGateway();
    private readonly ActivityResponse response = new ActivityResponse();

    /// <summary>
    /// xUnit builds a new instance for each test, so gateway, response and Commands start empty
    /// every time. Rows holds only Id and Placed, so published items carry only those two columns.
    /// </summary>
    public SqlServerPackTests()
    {
        gateway.Tables["dbo.Orders"] = RecordingGateway.Table("dbo.Orders", ("Id", SqlDbType.Int, true), ("Name", SqlDbType.NVarChar, false), ("Placed", SqlDbType.DateTime, false));
        gateway.Tables["dbo.Lines"] = RecordingGateway.Table("dbo.Lines", ("Id", SqlDbType.Int, true), ("OrderId", SqlDbType.Int, false));
        gateway.Rows.Columns.Add("Id", typeof(int));
        gateway.Rows.Columns.Add("Placed", typeof(DateTime));
    }

    /// <summary>What DatabaseActivity.Execute does after the licence check: build the context, validate, execute.</summary>
    private void Run(DatabaseActivity activity, IDictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        var context = new ExecuteContext(new ActivityRequest(inputs, filters), response, gateway);
        try
        {
            // Validate must run before Execute. A refused input throws before any command is
            // recorded, which several tests check with Assert.Empty.
            foreach (var step in new[] { "Validate", "Execute" })
                typeof(DatabaseActivity).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ExecuteContext) }, null).Invoke(activity, new object[] { context });
        }
        catch (TargetInvocationException ex)
        {
            // Reflection wraps what the activity throws. Unwrapping lets Assert.Throws see the
            // real exception type.
            throw ex.InnerException;
        }
    }

    private static Dictionary<string, string> Inputs(params string[] pairs)
    {
        var inputs = new Dictionary<string, string>();
        foreach (var pair in pairs)
            inputs[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
        return inputs;
    }

    private string Parameters(SqlCommand command) => string.Join(", ", command.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName + "=" + p.Value));

    [Fact]
    public void SelectFromTable_SelectsWithFiltersAndTopAndPublishesEachRow()
    {
        gateway.Rows.Rows.Add(7, new DateTime(2021, 3, 5, 14, 7, 9, 750));
        var activity = new SelectFromTable();

        Run(activity, Inputs("Table/View Name=dbo.Orders", "Select Top=5", "As Percentage=true", "Order By=Id", "Ascending Order=false"),
            new FilterCriteria("Name", Relation.Contains, "ab"), new FilterCriteria("Placed", Relation.EqualTo, "NULL"));

        // Filter values become @P0, @P1… in filter order. A "NULL" value becomes IS NULL with no
        // parameter, and Contains wraps the value as %ab%.
        Assert.Equal("SELECT TOP 5 PERCENT [Id], [Name], [Placed] FROM [dbo].[Orders] WHERE [Name] LIKE @P0 AND [Placed] IS NULL ORDER BY [Id] DESC;", gateway.Last.CommandText);
        Assert.Equal("@P0=%ab%", Parameters(gateway.Last));
        Assert.Equal(1, activity.RecordCount);
        // Milliseconds are dropped when the time is published: 14:07:09.750 becomes T14:07:09.
        Assert.Equal(new[] { "Id=7", "Placed=2021-03-05T14:07:09" }, response.Items.Single().Select(o => o.Key + "=" + o.Value));
    }

    [Fact]
    public void SelectFromTable_PagesWithOffsetAndFetchNext()
    {
        Run(new SelectFromTable(), Inputs("Table/View Name=dbo.Orders", "Order By=Name", "Offset=10", "Fetch Next=5"), new FilterCriteria("Id", Relation.GreaterThan, "3"));

        Assert.Equal("SELECT [Id], [Name], [Placed] FROM [dbo].[Orders] WHERE [Id] > @P0 ORDER BY [Name] OFFSET 10 ROWS FETCH NEXT 5 ROWS ONLY;", gateway.Last.CommandText);
        // The parameter is converted to the column type, so the text "3" arrives as the int 3.
        Assert.Equal(3, gateway.Last.Parameters[0].Value);
    }

    /// <summary>
    /// Refused combinations: Top together with Offset; With Ties or As Percentage without Top;
    /// Offset without Order By; Fetch Next without Offset; an empty table name.
    /// </summary>
    [Theory]
    [InlineData("Select Top=5|Offset=2|Order By=Id", "'Select Top' and 'Offset'")]
    [InlineData("With Ties=true", "'With Ties'")]
    [InlineData("As Percentage=true", "'As Percentage'")]
    [InlineData("Offset=2", "'Offset' property can only")]
    [InlineData("Fetch Next=2", "'Fetch Next'")]
    [InlineData("Table/View Name=", "Table/View Name property")]
    public void SelectFromTable_RefusesOptionsThatDoNotGoTogether(string options, string message)
    {
        var inputs = Inputs(new[] { "Table/View Name=dbo.Orders" }.Concat(options.Split('|')).ToArray());

        var error = Assert.Throws<ActivityInputException>(() => Run(new SelectFromTable(), inputs));

        Assert.Contains(message, error.Message);
        Assert.Empty(gateway.Commands);
    }

    [Theory]
    [InlineData(typeof(SelectFromTable), "Table/View Name=dbo.Orders", "SELECT [Id], [Name], [Placed] FROM [dbo].[Orders];")]
    [InlineData(typeof(SelectJoinActivity), "Table Name=dbo.Orders|Join (1)=dbo.Lines|Join Condition (1)=Orders.Id = Lines.OrderId",
        "SELECT [dbo].[Orders].[Id] AS 'Id (dbo.Orders)', [Name], [Placed], [dbo].[Lines].[Id] AS 'Id (dbo.Lines)', [OrderId] FROM [dbo].[Orders] INNER JOIN [dbo].[Lines] ON Orders.Id = Lines.OrderId;")]
    public void Select_RunsWithTheDefaultsItsDesignGives(Type activityType, string choices, string expected)
    {
        var inputs = Inputs(new[] { "Database Name=shop" }.Concat(choices.Split('|')).ToArray());
        var designer = new ActivityDesigner();
        var activity = (DatabaseActivity)Activator.CreateInstance(activityType);
        activityType.GetMethod("Redesign", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { new DesignContext(designer, new ActivityRequest(inputs), gateway) });
        // Design defaults fill only the inputs the test left unset, as they would reach the
        // activity at run time.
        foreach (var input in designer.Inputs.Where(i => i.Default != null && !inputs.ContainsKey(i.Name)))
            inputs[input.Name] = input.Default.ToString();

        Run(activity, inputs);

        Assert.Equal(expected, gateway.Last.CommandText);
    }

    [Fact]
    public void InsertIntoTable_InsertsTheColumnInputsAndPublishesTheNewIdentity()
    {
        // The scalar is a decimal, yet the identity is published as the string "42".
        gateway.Scalar = 42m;

        Run(new InsertIntoTable(), Inputs("Table Name=dbo.Orders", "Database Name=shop", "Name=Ada", "Placed=2024-01-02T03:04:05"));

        // The identity column is left out of the insert, and "Database Name" is not treated as a
        // column.
        Assert.Equal("INSERT INTO [dbo].[Orders] ([Name], [Placed]) VALUES (@Name, @Placed);SELECT SCOPE_IDENTITY();", gateway.Last.CommandText);
        Assert.Equal("@Name=Ada, @Placed=" + new DateTime(2024, 1, 2, 3, 4, 5), Parameters(gateway.Last));
        Assert.Equal(new KeyValuePair<string, object>("Id", "42"), response.Published.Single());
    }

    [Fact]
    public void UpdateTable_SetsTheInputsOnTheFilteredRowsAndCountsThem()
    {
        gateway.Affected = 3;
        var activity = new UpdateTable();

        Run(activity, Inputs("Table/View Name=dbo.Orders", "Name=Bob"), new FilterCriteria("Id", Relation.LessThanOrEqualTo, "9"));

        Assert.Equal("UPDATE [dbo].[Orders] SET [Name] = @Name WHERE [Id] <= @P0;", gateway.Last.CommandText);
        Assert.Equal("@Name=Bob, @P0=9", Parameters(gateway.Last));
        Assert.Equal(3, activity.RecordCount);
    }

    [Fact]
    public void UpdateTable_WithoutAColumnInputIsRefused()
    {
        Assert.Throws<ActivityInputException>(() => Run(new UpdateTable(), Inputs("Table/View Name=dbo.Orders")));
        Assert.Empty(gateway.Commands);
    }

    [Fact]
    public void DeleteFromTable_DeletesTheFilteredRowsAndTruncatesWithoutFilters()
    {
        gateway.Affected = 2;
        var activity = new DeleteFromTable();

        Run(activity, Inputs("Table Name=dbo.Orders"), new FilterCriteria("Name", Relation.NotEqualTo, "NULL"), new FilterCriteria("Name", Relation.StartsWith, "A"));
        // With no filters, the delete becomes TRUNCATE. It is recorded second, so Commands[0] is
        // still the filtered DELETE.
        Run(new DeleteFromTable(), Inputs("Table Name=dbo.Orders"));

        Assert.Equal("DELETE FROM [dbo].[Orders] WHERE [Name] IS NOT NULL AND [Name] LIKE @P0", gateway.Commands[0].CommandText);
        Assert.Equal("@P0=A%", Parameters(gateway.Commands[0]));
        Assert.Equal(2, activity.RecordCount);
        Assert.Equal("TRUNCATE TABLE [dbo].[Orders]", gateway.Last.CommandText);
    }

    [Fact]
    public void RunQuery_PublishesEachRowAsCsv()
    {
        gateway.Rows.Rows.Add(1, new DateTime(2020, 1, 1));
        gateway.Rows.Columns.Add("Note", typeof(string));
        // Note was added after the first row, so that row's Note is DBNull and ends as an empty
        // trailing field. A value with a comma or quote is quoted, with its quotes doubled.
        gateway.Rows.Rows.Add(2, DBNull.Value, "a, \"b\"");
        var activity = new RunQuery { DatabaseQuery = "SELECT 1" };

        Run(activity, Inputs("SQL Query=SELECT 1"));

        Assert.Equal("SELECT 1", gateway.Last.CommandText);
        Assert.Equal(new[] { "1,01/01/2020 00:00:00,", "2,,\"a, \"\"b\"\"\"" }, activity.DataRecords);
        Assert.Equal(2, activity.RecordCount);
    }

    [Fact]
    public void RunStoredProcedure_PublishesOutputParametersRowsAndReturnValue()
    {
        var output = new SqlParameter("@Total", SqlDbType.Int) { Direction = ParameterDirection.Output, Value = 12 };
        // "0" is the return value. A DBNull output parameter is published as an empty string.
        gateway.Procedure = new ProcedureResult("0", new List<SqlParameter> { output, new SqlParameter("@Note", DBNull.Value) }, new List<string> { "a,1" });
        var activity = new RunStoredProcedure();

        Run(activity, Inputs("Procedure Name=dbo.Totals"));

        Assert.Equal("dbo.Totals", gateway.Last.CommandText);
        Assert.Equal(new[] { "Total=12", "Note=" }, response.Published.Select(p => p.Key + "=" + p.Value));
        Assert.Equal(("0", 1), (activity.ReturnValue, activity.RecordCount));
    }

    [Fact]
    public void SelectJoin_JoinsTablesAliasesSharedColumnsAndFiltersByDisplayName()
    {
        var activity = new SelectJoinActivity();

        Run(activity, Inputs("Table Name=dbo.Orders", "Number of Joins=1", "Join (1)=dbo.Lines", "Join Condition (1)=Orders.Id = Lines.OrderId",
                "Select Top=3", "With Ties=true", "Order By=Id (dbo.Lines)"),
            new FilterCriteria("Id (dbo.Orders)", Relation.EqualTo, "5"), new FilterCriteria("OrderId", Relation.NotEqualTo, "NULL"));

        Assert.Equal("SELECT TOP 3 WITH TIES [dbo].[Orders].[Id] AS 'Id (dbo.Orders)', [Name], [Placed], [dbo].[Lines].[Id] AS 'Id (dbo.Lines)', [OrderId] " +
            "FROM [dbo].[Orders] INNER JOIN [dbo].[Lines] ON Orders.Id = Lines.OrderId WHERE [dbo].[Orders].[Id] = @P0 AND [dbo].[Lines].[OrderId] IS NOT NULL " +
            "ORDER BY [dbo].[Lines].[Id];", gateway.Last.CommandText);
        Assert.Equal("@P0=5", Parameters(gateway.Last));
    }

    [Fact]
    public void SelectJoin_NeedsAConditionForEachJoin()
    {
        var error = Assert.Throws<ActivityInputException>(() => Run(new SelectJoinActivity(), Inputs("Table Name=dbo.Orders", "Join (1)=dbo.Lines")));
        Assert.Contains("Join Condition (1)", error.Message);
    }

    [Fact]
    public void MonitorTable_SelectsMatchingRowsThenMarksThemByIdentity()
    {
        gateway.Rows.Rows.Add(4, DateTime.Today);
        gateway.Rows.Rows.Add(6, DateTime.Today);
        var activity = new MonitorTable { MonitorInterval = 0 };

        Run(activity, Inputs("Table/View Name=dbo.Orders", "Name=seen", "Select Top=10"), new FilterCriteria("Name", Relation.EqualTo, "new"));

        Assert.Equal("SELECT TOP 10 [Id], [Name], [Placed] FROM [dbo].[Orders] WHERE [Name] = @P0;", gateway.Commands[0].CommandText);
        // The column inputs become the SET, and the matched identities become IN parameters
        // numbered after @Name.
        Assert.Equal("UPDATE [dbo].[Orders] SET [Name] = @Name WHERE [Id] in (@P0,@P1);", gateway.Last.CommandText);
        Assert.Equal("@Name=seen, @P0=4, @P1=6", Parameters(gateway.Last));
        Assert.Equal(2, activity.RecordCount);
    }

    [Fact]
    public void MonitorTable_NeedsFiltersAndAnIdentityColumn()
    {
        gateway.Tables["dbo.Plain"] = RecordingGateway.Table("dbo.Plain", ("Name", SqlDbType.NVarChar, false));

        Assert.Throws<ActivityInputException>(() => Run(new MonitorTable(), Inputs("Table/View Name=dbo.Orders")));
        // Without filters the monitor is refused. A table lacking an identity column cannot mark
        // its rows and fails with ColumnNotFoundException.
        Assert.Throws<ColumnNotFoundException>(() => Run(new MonitorTable(), Inputs("Table/View Name=dbo.Plain"), new FilterCriteria("Name", Relation.EqualTo, "x")));
    }

    [Fact]
    public void InsertIntoTable_DesignOffersTheWritableColumnsAsInputsAndTheIdentityAsOutput()
    {
        var designer = new ActivityDesigner();
        var context = new DesignContext(designer, new ActivityRequest(Inputs("Database Name=shop", "Table Name=dbo.Orders")), gateway);

        typeof(InsertIntoTable).GetMethod("Redesign", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new InsertIntoTable(), new object[] { context });

        // Inputs are the table name followed by the writable columns; the identity column is
        // offered only as output. The table options follow the order of Tables.
        Assert.Equal(new[] { "Table Name", "Name", "Placed" }, designer.Inputs.Select(i => i.Name));
        Assert.Equal(new[] { "dbo.Orders", "dbo.Lines" }, designer.Inputs[0].Options);
        Assert.Equal(new[] { "Id" }, designer.Outputs.Select(o => o.Name));
    }

    [Theory]
    [InlineData("Windows Authentication", "Integrated Security=True")]
    [InlineData("SQL Server Authentication", "Integrated Security=False;User ID=sa;Password=pw")]
    [InlineData("Azure Default Credentials", "User ID=client-1|Authentication=ActiveDirectoryDefault")]
    public void ConnectionString_FollowsTheAuthenticationScheme(string scheme, string expected)
    {
        var activity = new RunQuery
        {
            Configuration = new ActivityOptions { DataSource = "db.local", Authentication = scheme, UserId = "sa", Password = "pw", ManagedIdentityClientId = "client-1" }
        };

        var text = (string)typeof(DatabaseActivity).GetMethod("GetExecuteConnectionString", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { "shop" });

        Assert.Contains("Data Source=db.local;Initial Catalog=shop", text);
        Assert.All(expected.Split('|'), piece => Assert.Contains(piece, text));
        // Encrypt=True appears under every scheme. Azure default credentials put the managed
        // identity client id in User ID.
        Assert.Contains("Encrypt=True", text);
    }
}
