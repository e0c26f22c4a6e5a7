using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using ParameterInfo = Evmeto.SqlServer.Domain.ParameterInfo;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Commands;
using Evmeto.SqlServer.CustomAppDomain;
using Evmeto.SqlServer.Discovery;
using Evmeto.SqlServer.Domain;
using PowerShell.Host.Design;
using Xunit;
using DesignContext = PowerShell.Host.Design.DesignContext;

/// <summary>
/// Stands where FluentDatabase's connection would: each command goes through the module's own
/// builders on a known table, and its text and parameters are recorded.
/// </summary>
internal class RecordingDatabase : IFluentDatabase
{
    /// <summary>
    /// Every builder and lookup gets a fresh copy of this schema, whatever table name is asked for.
    /// Id is an identity that takes no NULL, Name takes no NULL and Note does. The NULL-refusal
    /// test and the "IS NULL" filter test rest on these flags.
    /// </summary>
    public static SchemaTable Orders()
    {
        var table = new SchemaTable("dbo.Orders");
        // The column order here fixes the select list, "[Id], [Name], [Note]", and every column is
        // searchable so any of them can be filtered on.
        foreach (var (name, type, identity, nullable) in new[] { ("Id", SqlDbType.Int, true, false), ("Name", SqlDbType.NVarChar, false, false), ("Note", SqlDbType.NVarChar, false, true) })
            table.Columns[name] = new ColumnInfo(name) { TableName = "dbo.Orders", ProviderType = type, DataType = type.ToDataType(), IsIdentity = identity, IsNullAllowed = nullable, IsSearchable = true };
        return table;
    }

    /// <summary>
    /// One entry per command, in call order, with its text, parameters and timeout. Tests that make
    /// two calls read the first by index.
    /// </summary>
    public readonly List<(string Text, List<ParameterValue> Parameters, int? Timeout)> Commands = new List<(string, List<ParameterValue>, int?)>();
    /// <summary>
    /// This is what InsertInto and ExecuteScaler return. A test sets it to check that the processor
    /// hands the database's value back unchanged.
    /// </summary>
    public object Result = 1;

    public string Text => Commands.Last().Text;
    public string Parameters => string.Join(", ", Commands.Last().Parameters.Select(p => p.ParameterName + "=" + p.Value));

    /// <summary>
    /// The builder is cast through object to the interface the caller configures, so the delegate
    /// works on the module's real builder. The text is recorded only after the delegate has run, so
    /// it holds every setting. A builder that lacks TBuilder fails here with InvalidCastException.
    /// </summary>
    private T Record<T, TBuilder>(CommandBuilderBase builder, Action<TBuilder> configure, T result)
    {
        configure((TBuilder)(object)builder);
        Commands.Add((builder.CommandText, builder.CommandParameters, builder.CommandTimeout));
        return result;
    }

    /// <summary>
    /// The fixed results (2, 3, 9, {4, 5}) are distinct so that each test can see the processor
    /// return the database's own value.
    /// </summary>
    public int DeleteFrom(string tableName, Action<IDeleteCommandBuilder> configureDelegate) => Record(new DeleteCommandBuilder(Orders()), configureDelegate, 2);
    public object InsertInto(string tableName, Action<IInsertCommandBuilder> configureDelegate) => Record(new InsertCommandBuilder(Orders()), configureDelegate, Result);
    public IEnumerable<PSObject> SelectRows(string tableName, Action<ISelectCommandBuilder> configureDelegate) => Record(new SelectCommandBuilder(Orders()), configureDelegate, new[] { new PSObject() });
    public int Update(string tableName, Action<IUpdateCommandBuilder> configureDelegate) => Record(new UpdateCommandBuilder(Orders()), configureDelegate, 3);
    public long GetRowCount(string tableName, Action<IGetRowCountCommandBuilder> configureDelegate) => Record(new GetRowCountCommandBuilder(Orders()), configureDelegate, 9L);
    /// <summary>
    /// The "RowCount" alias is what puts "AS [RowCount]" into the grouped count text.
    /// </summary>
    public IEnumerable<long> GetGroupedRowCount(string tableName, Action<IGetRowCountCommandBuilder> configureDelegate) =>
        Record(new GetRowCountCommandBuilder(Orders()) { As = "RowCount" }, configureDelegate, new long[] { 4, 5 });

    /// <summary>
    /// Raw-text calls record an empty parameter list whatever is passed in. The tests check only
    /// the text and timeout of these calls.
    /// </summary>
    public int ExecuteNonQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null) { Commands.Add((commandText, new List<ParameterValue>(), commandTimeout)); return 7; }
    public object ExecuteScaler(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null) { Commands.Add((commandText, new List<ParameterValue>(), commandTimeout)); return Result; }
    public IEnumerable<PSObject> ExecuteQuery(string commandText, int? commandTimeout = null, IEnumerable<ParameterValue> parameters = null) { Commands.Add((commandText, new List<ParameterValue>(), commandTimeout)); return new[] { new PSObject() }; }

    /// <summary>
    /// Calls the tests never make throw, so an unexpected path fails the test instead of passing
    /// silently.
    /// </summary>
    public IFluentProcedure InvokeProcedure(string procedureName) => throw new NotSupportedException();
    public ProcedureInfo GetProcedure(string name) => throw new NotSupportedException();
    public SchemaTable GetSchemaTable(string name) => Orders();
    public IEnumerable<string> ListDatabaseNames() => throw new NotSupportedException();
    public IEnumerable<string> ListProcedureNames() => throw new NotSupportedException();
    public IEnumerable<string> ListTableAndViewNames() => throw new NotSupportedException();
    public IEnumerable<string> ListTableNames() => throw new NotSupportedException();
}

/// <summary>The designer's view of a server that holds one database with the Orders table and one procedure.</summary>
internal class ShopServer : IDatabaseServer
{
    public List<string> ListDatabaseNames() => new List<string> { "shop" };
    public List<string> ListTableAndViewNames(string databaseName) => new List<string> { "dbo.Orders" };
    public SchemaTable GetSchemaTable(string databaseName, string tableName, bool alwaysEncrypted = false) => RecordingDatabase.Orders();
    public List<string> ListProcedureNames(string databaseName) => new List<string> { "dbo.Totals" };
    public ProcedureInfo GetProcedure(string databaseName, string procedureName) => Procedure();

    public static ProcedureInfo Procedure()
    {
        var procedure = new ProcedureInfo("dbo.Totals");
        procedure.Parameters.Add(new ParameterInfo { Name = "@RETURN_VALUE", Direction = ParameterDirection.ReturnValue, ProviderType = SqlDbType.Int, DataType = typeof(int) });
        procedure.Parameters.Add(new ParameterInfo { Name = "@Since", Direction = ParameterDirection.Input, ProviderType = SqlDbType.DateTime, DataType = typeof(DateTime) });
        procedure.Parameters.Add(new ParameterInfo { Name = "@Total", Direction = ParameterDirection.Output, ProviderType = SqlDbType.Int, DataType = typeof(int) });
        return procedure;
    }
}

public class SqlServerModuleTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so Commands starts empty in every test.
    /// </summary>
    private readonly RecordingDatabase database = new RecordingDatabase();

    /// <summary>A processor as its cmdlet gets it from the factory, working on the recording database.</summary>
    private T Processor<T>() where T : CommandProcessorBase, new()
    {
        var processor = new T();
        // Database and CommandTimeout are non-public, so they are set by reflection. The 45 comes
        // back in the assertions as the timeout passed with each command.
        typeof(CommandProcessorBase).GetProperty("Database", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(processor, database);
        typeof(CommandProcessorBase).GetProperty("CommandTimeout", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(processor, 45);
        return processor;
    }

    private static FilterDescriptor[] Filters(params (string Id, string Op, object Value)[] filters)
    {
        // As the cmdlets read them: PowerShell objects with id, operator and value.
        var objects = filters.Select(f =>
        {
            var o = new PSObject();
            o.Properties.Add(new PSNoteProperty("id", f.Id));
            o.Properties.Add(new PSNoteProperty("operator", f.Op));
            o.Properties.Add(new PSNoteProperty("value", f.Value));
            return o;
        });
        // Goes through the module's own parser, so operator names and values are read exactly as
        // the cmdlets read them.
        return new FilterDescriptorParser().ParseFilters(objects).ToArray();
    }

    [Fact]
    public void SelectSqlRow_TopSetSelectsTheTopRowsInOrder()
    {
        // In the Top set the offset is ignored. Contains wraps the value in % and escapes "_" as
        // "[_]" so it matches literally: "a_b" becomes "%a[_]b%". EqualTo with null becomes "IS
        // NULL" and takes no parameter.
        var rows = Processor<SelectRowCmdProcessor>().WithTableName("dbo.Orders").WithFilters(Filters(("Name", "Contains", "a_b"), ("Note", "EqualTo", null)))
            .WithTop(5).WithPercent(true).WithTies(true).WithOrderBy("Id").WithDescending(true).WithOffset(3).ProcessCmd("Top");

        Assert.Single(rows);
        Assert.Equal("SELECT TOP (5) PERCENT WITH TIES [Id], [Name], [Note] FROM [dbo].[Orders] WHERE [Name] LIKE @P0 AND [Note] IS NULL ORDER BY [Id] DESC;", database.Text);
        Assert.Equal("@P0=%a[_]b%", database.Parameters);
        Assert.Equal(45, database.Commands.Last().Timeout);
    }

    [Fact]
    public void SelectSqlRow_OffsetSetPagesAndLeavesTopOut()
    {
        // In the Offset set TOP is left out, and OFFSET/FETCH go into the text as literals, not
        // parameters.
        Processor<SelectRowCmdProcessor>().WithTableName("dbo.Orders").WithFilters(Filters(("Id", "GreaterThan", "10")))
            .WithTop(5).WithOrderBy("Name").WithOffset(20).WithFetchNext(10).ProcessCmd("Offset");

        Assert.Equal("SELECT [Id], [Name], [Note] FROM [dbo].[Orders] WHERE [Id] > @P0 ORDER BY [Name] ASC OFFSET 20 ROWS FETCH NEXT 10 ROWS ONLY;", database.Text);
        // The filter value "10" was given as a string; it arrives as the int 10, converted to the
        // Id column's type.
        Assert.Equal(10, database.Commands.Last().Parameters.Single().Value);
    }

    [Fact]
    public void InsertSqlRow_InsertsTheValuesAndReturnsTheNewIdentity()
    {
        // SCOPE_IDENTITY() yields a decimal, so the identity is returned as 11m, not as an int.
        database.Result = 11m;

        var identity = Processor<InsertRowCmdProcessor>().WithTableName("dbo.Orders").WithValues(new Hashtable { ["Name"] = "Ada" }).ProcessCmd();

        Assert.Equal(11m, identity);
        Assert.Equal("INSERT INTO [dbo].[Orders] ([Name]) VALUES (@P0);SELECT SCOPE_IDENTITY();", database.Text);
        Assert.Equal("@P0=Ada", database.Parameters);
    }

    [Fact]
    public void InsertSqlRow_RefusesNullForAColumnThatTakesNone()
    {
        // Name does not allow NULL, so a null value is refused with the module's SqlException.
        var error = Assert.Throws<Evmeto.SqlServer.Domain.SqlException>(() =>
            Processor<InsertRowCmdProcessor>().WithTableName("dbo.Orders").WithValues(new Hashtable { ["Name"] = null }).ProcessCmd());

        Assert.Contains("does not allow NULL", error.Message);
    }

    [Fact]
    public void UpdateSqlRow_SetsTheValuesOnTheFilteredRows()
    {
        // SET values are numbered before WHERE values: @P0 is the new Note and @P1 is the Id
        // bound.
        var count = Processor<UpdateRowCmdProcessor>().WithTableName("dbo.Orders").WithValues(new Hashtable { ["Note"] = "late" })
            .WithFilters(Filters(("Id", "LessThanOrEqualTo", 4))).WithTop(2).ProcessCmd();

        Assert.Equal(3, count);
        Assert.Equal("UPDATE TOP (2) [dbo].[Orders] SET [Note] = @P0 WHERE [Id] <= @P1;", database.Text);
        Assert.Equal("@P0=late, @P1=4", database.Parameters);
    }

    [Fact]
    public void DeleteSqlRow_DeletesTheFilteredRowsAndTruncatesWithoutFilters()
    {
        Processor<DeleteRowCmdProcessor>().WithTableName("dbo.Orders").WithFilters(Filters(("Name", "NotEqualTo", "x"))).WithTop(1).WithPercent(true).ProcessCmd();
        Assert.Equal("DELETE TOP (1) PERCENT FROM [dbo].[Orders] WHERE [Name] <> @P0;", database.Text);

        // An empty filter list deletes every row, as TRUNCATE TABLE, not as a DELETE without
        // WHERE.
        Processor<DeleteRowCmdProcessor>().WithTableName("dbo.Orders").WithFilters(new FilterDescriptor[0]).ProcessCmd();
        Assert.Equal("TRUNCATE TABLE [dbo].[Orders];", database.Text);
    }

    [Fact]
    public void GetSqlRowCount_CountsAllOrGroupedRows()
    {
        var count = Processor<GetRowCountCmdProcessor>().WithTableName("dbo.Orders").WithColumnName("Name").WithDistinct(true)
            .WithFilters(Filters(("Id", "GreaterThanOrEqualTo", 2))).ProcessRowCountCmd();
        // "*" counts rows. An empty filter list gives no WHERE clause.
        var grouped = Processor<GetRowCountCmdProcessor>().WithTableName("dbo.Orders").WithColumnName("*").WithGroupBy("Note")
            .WithFilters(new FilterDescriptor[0]).ProcessGroupedRowCountCmd();

        Assert.Equal(9L, count);
        // The grouped call came second, so the first command is read by index.
        Assert.Equal("SELECT COUNT (DISTINCT [Name]) FROM [dbo].[Orders] WHERE [Id] >= @P0;", database.Commands[0].Text);
        Assert.Equal(new long[] { 4, 5 }, (IEnumerable<long>)grouped);
        Assert.Equal("SELECT COUNT (*) AS [RowCount] FROM [dbo].[Orders] GROUP BY [Note];", database.Text);
    }

    [Fact]
    public void GetSqlRowCount_FiltersBeforeGrouping()
    {
        Processor<GetRowCountCmdProcessor>().WithTableName("dbo.Orders").WithColumnName("*").WithGroupBy("Note")
            .WithFilters(Filters(("Id", "GreaterThan", 2))).ProcessGroupedRowCountCmd();

        // The filter goes into WHERE ahead of GROUP BY, so rows are filtered before grouping.
        Assert.Equal("SELECT COUNT (*) AS [RowCount] FROM [dbo].[Orders] WHERE [Id] > @P0 GROUP BY [Note];", database.Text);
    }

    /// <summary>
    /// The parameter set name picks the database call: ExecuteNonQuery returns 7, and ExecuteScaler
    /// returns Result, 1 by default.
    /// </summary>
    [Theory]
    [InlineData("ExecuteNonQuery", 7)]
    [InlineData("ExecuteScaler", 1)]
    public void InvokeSqlCommand_RunsTheTextAsTheParameterSetSays(string parameterSet, object expected)
    {
        var result = Processor<InvokeCommandCmdProcessor>().WithCommand("UPDATE t SET a = 1").ProcessCmd(parameterSet);

        Assert.Equal(expected, result);
        Assert.Equal(("UPDATE t SET a = 1", (int?)45), (database.Text, database.Commands.Last().Timeout));
    }

    [Fact]
    public void Processors_ReportAFilterOnAnUnknownColumnAsASqlError()
    {
        // A filter on a column the schema lacks is reported as the module's SqlException, naming
        // the column.
        var error = Assert.Throws<Evmeto.SqlServer.Domain.SqlException>(() =>
            Processor<SelectRowCmdProcessor>().WithTableName("dbo.Orders").WithFilters(Filters(("Missing", "EqualTo", 1))).ProcessCmd("Default"));

        Assert.Contains("'Missing' is not a valid column", error.Message);
    }

    [Fact]
    public void InvokeSqlProcedure_TakesOnlyTheProcedureInputsByName()
    {
        var procedure = new FluentProcedure("Data Source=none", ShopServer.Procedure());

        // Both keys name @Since (case and the leading "@" make no difference) and Values takes
        // them without throwing.
        procedure.Values(new Hashtable { ["since"] = "2024-01-01", ["@Since"] = "2024-02-01" });

        // Only input parameters can be set: the output @Total and the unknown "Other" are both
        // refused.
        Assert.Throws<InvalidOperationException>(() => procedure.WithParameter("Total", 1));
        Assert.Throws<InvalidOperationException>(() => procedure.WithParameter("Other", 1));
    }

    [Theory]
    [InlineData("UseWindowsAuthentication=true", "Integrated Security=True")]
    [InlineData("UserName=sa|Password=pw", "User ID=sa;Password=pw")]
    [InlineData("UseManagedIdentity=true|ManagedIdentityClientID=c1", "User ID=c1|Authentication=ActiveDirectoryManagedIdentity")]
    public void Connection_FollowsTheSignInSettings(string settings, string expected)
    {
        var command = new SelectRowCommand { DatabaseName = "shop", Connection = new Hashtable { ["ServerName"] = "db.local" } };
        // Each "|"-separated setting is split at "=" into a Connection key and its value.
        foreach (var setting in settings.Split('|'))
            command.Connection[setting.Split('=')[0]] = setting.Split('=')[1];

        // CreateDatabaseSettings is non-public, so it is called through reflection.
        var databaseSettings = (DatabaseSettings)typeof(SqlServerCommandBase).GetMethod("CreateDatabaseSettings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new object[] { false });

        Assert.Contains("Data Source=db.local;Initial Catalog=shop", databaseSettings.ConnectionString);
        Assert.All(expected.Split('|'), piece => Assert.Contains(piece, databaseSettings.ConnectionString));
    }

    [Fact]
    public void Connection_WithoutAUserNameForSqlSignInIsRefused()
    {
        var command = new SelectRowCommand { DatabaseName = "shop", Connection = new Hashtable { ["ServerName"] = "db.local", ["Password"] = "pw" } };

        // Reflection wraps the exception, so the ConnectionException is checked as the inner
        // exception. A password without a user name is refused.
        var error = Assert.Throws<TargetInvocationException>(() => typeof(SqlServerCommandBase).GetMethod("CreateDatabaseSettings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(command, new object[] { false }));

        Assert.IsType<ConnectionException>(error.InnerException);
    }

    [Fact]
    public void Discovery_DesignsSelectSqlRowFromTheTableSchema()
    {
        // Properties are keyed by the names the designer shows, spaces included.
        var context = new DesignContext("Select-SqlRow", new Dictionary<string, string> { ["Database Name"] = "shop", ["Table Name"] = "dbo.Orders" });

        new SelectRowsActivityDesigner(new ShopServer()).DesignActivity(context);

        var items = context.Items.Select(i => i.Kind + ":" + i.Id).ToList();
        Assert.Contains("discovery:Table Name", items);
        Assert.Contains("filter:Name", items);
        // Note takes NULL and is still designed as an output.
        Assert.Contains("output:Note", items);
    }

    [Fact]
    public void Discovery_FinalizesSelectSqlRowIntoTheCmdletCall()
    {
        var properties = new Dictionary<string, string> { ["Database Name"] = "shop", ["Table Name"] = "dbo.Orders", ["Command Timeout"] = "20" };
        // Top = 3 among the parameter values is what makes the finalizer pick the Top parameter
        // set.
        var context = new FinalizeContext("Select-SqlRow", properties, new Dictionary<string, object> { ["Top"] = 3 }, new[] { new FilterValue("Name", "EqualTo", "Ada") }, Enumerable.Empty<string>());

        new Gateway().FinalizeActivity(context);

        var lines = context.Lines().ToList();
        Assert.Contains("parameter set: Top", lines);
        Assert.Contains(lines, l => l.StartsWith("-TableName 'dbo.Orders'"));
        Assert.Contains(lines, l => l.StartsWith("-Filters") && l.Contains("Ada"));
    }

    [Fact]
    public void Discovery_FinalizesAPluralNameAndNeedsAModeForInvokeSqlCommand()
    {
        // The plural activity name finalizes like the singular one.
        var context = new FinalizeContext("Select-SqlRows", new Dictionary<string, string> { ["Database Name"] = "shop", ["Table Name"] = "dbo.Orders" }, null, null, Enumerable.Empty<string>());

        new Gateway().FinalizeActivity(context);

        Assert.Contains(context.Lines(), l => l.StartsWith("-TableName 'dbo.Orders'"));
        // Invoke-SqlCommand without a mode is refused with ActivityInputException, unlike the
        // DiscoveryException a procedure without "Execute Mode" gets.
        Assert.Throws<ActivityInputException>(() => new Gateway().FinalizeActivity(
            new FinalizeContext("Invoke-SqlCommand", new Dictionary<string, string> { ["Database Name"] = "shop" }, null, null, Enumerable.Empty<string>())));
    }

    [Fact]
    public void Discovery_RefusesAnUnknownActivity()
    {
        var context = new FinalizeContext("Remove-SqlTable", new Dictionary<string, string>(), null, null, Enumerable.Empty<string>());

        Assert.Throws<DiscoveryException>(() => new Gateway().FinalizeActivity(context));
    }

    [Fact]
    public void ProcessorFactory_CreatesEachProcessorInADomainOfItsOwn()
    {
        var processor = CommandProcessorFactory.CreateCommandProcessor<InvokeCommandCmdProcessor>();
        try
        {
            // The factory hands out a transparent proxy to an object in another AppDomain. The
            // fluent call still returns that same proxy.
            Assert.True(System.Runtime.Remoting.RemotingServices.IsTransparentProxy(processor));
            Assert.NotEqual(AppDomain.CurrentDomain.Id, processor.AppDomain.Id);
            Assert.Same(processor, processor.WithCommand("SELECT 1"));
        }
        finally
        {
            // The domain is unloaded even when an assertion fails, so no test leaves an extra
            // domain loaded.
            AppDomain.Unload(processor.AppDomain);
        }
    }

    [Fact]
    public void Discovery_FinalizesInvokeSqlProcedureInTheChosenModeAndNeedsOne()
    {
        var properties = new Dictionary<string, string> { ["Database Name"] = "shop", ["Procedure Name"] = "dbo.Totals", ["Execute Mode"] = "ExecuteNonQuery" };
        var context = new FinalizeContext("Invoke-SqlProcedure", properties, new Dictionary<string, object> { ["Since"] = "2024-01-01" }, null, new[] { "Since" });

        new Gateway().FinalizeActivity(context);

        var lines = context.Lines().ToList();
        Assert.Contains("parameter set: ExecuteNonQuery", lines);
        Assert.Contains("-ProcedureName 'dbo.Totals'", lines);
        Assert.Contains("-ExecuteNonQuery $true", lines);
        Assert.Contains(lines, l => l.StartsWith("-Values") && l.Contains("Since"));

        // The same properties are reused without "Execute Mode", which the procedure finalizer
        // refuses.
        properties.Remove("Execute Mode");
        Assert.Throws<DiscoveryException>(() => new Gateway().FinalizeActivity(new FinalizeContext("Invoke-SqlProcedure", properties, null, null, Enumerable.Empty<string>())));
    }
}
