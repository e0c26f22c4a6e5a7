using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle;
using Evmeto.Oracle.Discovery;
using Evmeto.Oracle.Domain;
using Oracle.ManagedDataAccess.Client;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>
/// Module 072 behind its licence check: each cmdlet's steps after ValidateLicense, and the DiscoveryGateway, against
/// the tests' Oracle listener on 127.0.0.1:1521/ORCL; asserts the SQL and parameters sent and what is written.
/// </summary>
public class OracleModuleTests : IDisposable
{
    readonly Database _db = new Database();
    readonly Steps _cmdlet = new Steps { Connection = new Hashtable { ["HostName"] = "127.0.0.1", ["ServiceName"] = "ORCL", ["UserName"] = "scott", ["Password"] = "tiger" } };

    public OracleModuleTests() =>
        _db.Table("EMP", ("EMPNO", typeof(decimal), null, false), ("ENAME", typeof(string), null, true),
            ("HIRED", typeof(DateTimeOffset), OracleDbType.TimeStampTZ, true), ("PHOTO", typeof(object), OracleDbType.BFile, true));

    public void Dispose() => _db.Dispose();

    /// <summary>The protected steps a cmdlet runs after its licence check.</summary>
    class Steps : OracleCommandBase
    {
        public IDatabaseGateway Gateway() => CreateDatabaseGateway();
        public IDictionary<string, object> Values(SchemaTable table, Hashtable values) => ListColumnValues(table, values);
        public IDictionary<string, object> Values(ProcedureInfo procedure, Hashtable values) => ListProcedureValues(procedure, values);
        public IEnumerable<FilterDescriptor> Filters(SchemaTable table, params object[] filters) => ParseFilters(table, filters.Select(f => new PSObject(f)));
    }

    static object Get(object record, string name) => ((PSObject)record).Properties[name].Value;

    static IDictionary<string, object> Connection => new Dictionary<string, object>
        { ["HostName"] = "127.0.0.1", ["ServiceName"] = "ORCL", ["UserName"] = "scott", ["Password"] = "tiger" };

    // Select-OracleRow: filters, order, offset and top in the SQL; rows written as objects, TIMESTAMP WITH TIME ZONE as DateTimeOffset.
    [Fact]
    public void SelectRowSendsQueryAndWritesRows()
    {
        var gateway = _cmdlet.Gateway();
        var schema = gateway.GetSchemaTable("EMP");
        var filters = _cmdlet.Filters(schema, new { id = "ENAME", op = "StartsWith", value = "A_" });
        _db.Answer = c => Database.Rows(new[] { "EMPNO", "ENAME", "HIRED" },
            new object[] { 7369m, "A_DA", new DateTimeOffset(2020, 1, 2, 10, 0, 0, TimeSpan.FromHours(2)) }, new object[] { 7370m, DBNull.Value, DBNull.Value });

        var rows = gateway.SelectFrom("EMP").Top(2).Offset(1).WithTies(false).Percent(false).OrderBy("ENAME").Descending(true).Where(filters).Execute().ToList();

        var sent = Assert.Single(_db.Data);
        Assert.Equal("SELECT \"EMPNO\", \"ENAME\", \"HIRED\" FROM \"EMP\" WHERE \"ENAME\" LIKE :P0 ESCAPE '\\' ORDER BY \"ENAME\" DESC OFFSET 1 ROW FETCH NEXT 2 ROWS ONLY", sent.Text);
        Assert.Equal("A\\_%", sent.Parameters["P0"]);
        Assert.Equal(new DateTimeOffset(2020, 1, 2, 10, 0, 0, TimeSpan.FromHours(2)), Get(rows[0], "HIRED"));
        Assert.Equal((7370m, null), ((decimal)Get(rows[1], "EMPNO"), Get(rows[1], "ENAME")));
    }

    // Insert-OracleRow: Values converted to the column types and bound under the cmdlet's timeout; no identity column,
    // so DBNull is written.
    [Fact]
    public void InsertRowBindsConvertedValues()
    {
        var timeout = 0;
        _db.Answer = c => timeout = c.CommandTimeout;
        _cmdlet.CommandTimeout = 15;
        var gateway = _cmdlet.Gateway();
        var values = _cmdlet.Values(gateway.GetSchemaTable("EMP"), new Hashtable { ["EMPNO"] = "7" });

        var result = gateway.InsertInto("EMP").Values(values).Execute();

        var sent = Assert.Single(_db.Data);
        Assert.Equal(("INSERT INTO \"EMP\" (\"EMPNO\") VALUES (:P0)", 7m), (sent.Text, sent.Parameters["P0"]));
        Assert.Equal((DBNull.Value, 15), (result, timeout));
    }

    // Insert-OracleRow: a plain number for an INTERVAL DAY TO SECOND column is taken as seconds.
    [Fact]
    public void InsertRowTakesIntervalNumberAsSeconds()
    {
        _db.Table("JOB", ("RUNTIME", typeof(TimeSpan), null, true));
        var gateway = _cmdlet.Gateway();
        var values = _cmdlet.Values(gateway.GetSchemaTable("JOB"), new Hashtable { ["RUNTIME"] = "90" });

        gateway.InsertInto("JOB").Values(values).Execute();

        var bound = (Oracle.ManagedDataAccess.Types.OracleIntervalDS)Assert.Single(_db.Data).Parameters["P0"];
        Assert.Equal(TimeSpan.FromSeconds(90), bound.Value);
    }

    // Update-OracleRow: SET then WHERE, parameters numbered across both; the rows affected are written.
    [Fact]
    public void UpdateRowSetsWhereFilters()
    {
        var gateway = _cmdlet.Gateway();
        var schema = gateway.GetSchemaTable("EMP");
        _db.Answer = c => 3;

        var count = gateway.Update("EMP").Set(_cmdlet.Values(schema, new Hashtable { ["ENAME"] = "Bob" }))
            .Where(_cmdlet.Filters(schema, new { id = "EMPNO", op = "GreaterThanOrEqualTo", value = 7000 })).Execute();

        var sent = Assert.Single(_db.Data);
        Assert.Equal("UPDATE \"EMP\" SET \"ENAME\" = :P0 WHERE \"EMPNO\" >= :P1", sent.Text);
        Assert.Equal(("Bob", 7000m, 3), (sent.Parameters["P0"], sent.Parameters["P1"], count));
    }

    // Delete-OracleRow: DELETE with the filters, TRUNCATE TABLE without any.
    [Fact]
    public void DeleteRowDeletesFilteredOrTruncates()
    {
        var gateway = _cmdlet.Gateway();
        var schema = gateway.GetSchemaTable("EMP");

        gateway.DeleteFrom("EMP").Where(_cmdlet.Filters(schema, new { id = "ENAME", op = "EqualTo", value = (object)null })).Execute();
        gateway.DeleteFrom("EMP").Where(_cmdlet.Filters(schema)).Execute();

        Assert.Equal(new[] { "DELETE FROM \"EMP\" WHERE \"ENAME\" IS NULL", "TRUNCATE TABLE \"EMP\"" }, _db.Data.Select(c => c.Text));
    }

    // Invoke-OracleCommand: each parameter set's branch sends the text as given and writes rows, the scalar or the count.
    [Theory]
    [InlineData("DoExecuteQuery", "A=1 B=x")]
    [InlineData("DoExecuteScaler", "x")]
    [InlineData("DoExecuteNonQuery", "4")]
    public void InvokeCommandRunsEachMode(string branch, string expected)
    {
        _db.Answer = c => branch == "DoExecuteNonQuery" ? (object)4 : Database.Rows(new[] { "B", "A" }, new object[] { "x", 1m });
        var command = new InvokeCommandCommand { Connection = _cmdlet.Connection, Command = "SELECT B, A FROM T", CommandRuntime = new CommandResult() };

        typeof(InvokeCommandCommand).GetMethod(branch, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);

        var written = Assert.Single(((CommandResult)command.CommandRuntime).Output);
        Assert.Equal(expected, written is PSObject row ? string.Join(" ", row.Properties.Select(p => $"{p.Name}={p.Value}")) : Convert.ToString(written));
        Assert.Equal("SELECT B, A FROM T", Assert.Single(_db.Log).Text);
    }

    // Select-OracleRow and Invoke-OracleCommand: columns whose names differ only in case, as PowerShell sees names, are
    // both written, the later one under its field index.
    [Fact]
    public void RepeatedColumnNamesAreAllWritten()
    {
        _db.Table("T", ("Id", typeof(decimal), null, false), ("ID", typeof(decimal), null, false));
        _db.Answer = c => Database.Rows(new[] { "Id", "ID" }, new object[] { 1m, 2m });
        var command = new InvokeCommandCommand { Connection = _cmdlet.Connection, Command = "SELECT \"Id\", ID FROM T", CommandRuntime = new CommandResult() };

        var selected = Assert.Single(_cmdlet.Gateway().SelectFrom("T").Execute());
        typeof(InvokeCommandCommand).GetMethod("DoExecuteQuery", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);

        var invoked = Assert.Single(((CommandResult)command.CommandRuntime).Output);
        Assert.Equal((1m, 2m, 1m, 2m), (Get(selected, "Id"), Get(selected, "ID_1"), Get(invoked, "Id"), Get(invoked, "ID_1")));
    }

    // Invoke-OracleProcedure: the arguments read by the procedure query, inputs converted, outputs and the return value written.
    [Fact]
    public void InvokeProcedureBindsInputsAndWritesOutputs()
    {
        _db.Answer = c => c.CommandType == CommandType.StoredProcedure
            ? SetOutputs(c)
            : Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" },
                new object[] { "P_ID", "NUMBER", "IN" }, new object[] { "P_NAME", "VARCHAR2", "OUT" }, new object[] { DBNull.Value, "NUMBER", DBNull.Value });
        var gateway = _cmdlet.Gateway();
        var procedure = gateway.GetProcedureInfo("GET_NAME");

        var result = gateway.InvokeProcedure(procedure, _cmdlet.Values(procedure, new Hashtable { ["p_id"] = "7" }));

        Assert.Equal("GET_NAME", _db.Log[0].Parameters["PROCEDURE_NAME"]);
        Assert.Contains("USER_ARGUMENTS", _db.Log[0].Text);
        Assert.Equal(("GET_NAME", 7m), (_db.Log[1].Text, _db.Log[1].Parameters["P_ID"]));
        Assert.Equal("P_NAME=SMITH ReturnValue=1", string.Join(" ", result.Properties.Select(p => $"{p.Name}={p.Value}")));
    }

    static object SetOutputs(OracleCommand command)
    {
        var parameters = command.Parameters.Cast<OracleParameter>().ToDictionary(p => p.ParameterName);
        Assert.Equal((ParameterDirection.Output, 32767), (parameters["P_NAME"].Direction, parameters["P_NAME"].Size));
        parameters["P_NAME"].Value = "SMITH";
        parameters["ReturnValue"].Value = 1m;
        return -1;
    }

    // Without a licence key every cmdlet ends in the licence refusal, before any connection.
    [Fact]
    public void CmdletWithoutLicenceIsRefused()
    {
        var error = Assert.Throws<ConnectionException>(() => CmdletHost.Invoke(typeof(DeleteRowCommand),
            new Dictionary<string, object> { ["Connection"] = _cmdlet.Connection, ["TableName"] = "EMP" }));

        Assert.Contains("license key", error.Message);
        Assert.Empty(_db.Log);
    }

    // The connection fields are required in turn; Port falls back to 1521, and a listener elsewhere is not reached.
    [Fact]
    public void ConnectionFieldsAreRequiredAndPortDefaults()
    {
        _cmdlet.Connection.Remove("ServiceName");
        Assert.Contains("'ServiceName'", Assert.Throws<ConnectionException>(() => _cmdlet.Gateway()).Message);

        _cmdlet.Connection["ServiceName"] = "ORCL";
        _cmdlet.Connection["Port"] = 1522;
        Assert.Equal(12541, Assert.Throws<OracleException>(() => _cmdlet.Gateway().GetSchemaTable("EMP")).Number);
    }

    // The schema leaves unsupported types out and is read once per table; an invalid name is refused by the database.
    [Fact]
    public void SchemaIsCachedAndKeepsSupportedColumns()
    {
        var gateway = _cmdlet.Gateway();

        var schema = gateway.GetSchemaTable("EMP");
        gateway.GetSchemaTable("EMP");

        Assert.Equal(new[] { "EMPNO", "ENAME", "HIRED" }, schema.Columns.Keys);
        Assert.Equal((false, typeof(decimal)), (schema.Columns["EMPNO"].IsNullAllowed, schema.Columns["EMPNO"].DataType));
        Assert.Equal(2, _db.Log.Count);
        Assert.Throws<OracleException>(() => gateway.GetSchemaTable("EMP; DROP TABLE EMP"));
    }

    // Values: an unknown column, a null for a NOT NULL column and a value of the wrong type are refused before any SQL.
    [Theory]
    [InlineData("SALARY", "1", typeof(InvalidColumnException))]
    [InlineData("EMPNO", null, typeof(InvalidParameterValueException))]
    [InlineData("HIRED", "not a date", typeof(InvalidParameterValueException))]
    public void BadValuesAreRefused(string column, string value, Type error)
    {
        var schema = _cmdlet.Gateway().GetSchemaTable("EMP");

        Assert.IsType(error, Record.Exception(() => _cmdlet.Values(schema, new Hashtable { [column] = value })));
        Assert.Empty(_db.Data);
    }

    // Values as text: a decimal with a dot reads the same under a culture whose decimal separator is a comma.
    [Fact]
    public void DecimalTextIsReadWhateverTheCulture()
    {
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(1.5m, Evmeto.Oracle.Mixins.StringMixins.As<decimal>("1.5")); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
    }

    // Filters: a column not in the table is refused; text operators escape wildcards, Matches (the designer offers it for
    // text) takes the pattern as given; comparisons bind the converted value.
    [Theory]
    [InlineData("ENAME", "Contains", "50%", "\"ENAME\" LIKE :P0 ESCAPE '\\'", "%50\\%%")]
    [InlineData("ENAME", "DoesNotContain", "x", "\"ENAME\" NOT LIKE :P0", "%x%")]
    [InlineData("ENAME", "Matches", "A%", "\"ENAME\" LIKE :P0", "A%")]
    [InlineData("ENAME", "NotEqualTo", null, "\"ENAME\" IS NOT NULL", null)]
    [InlineData("HIRED", "LessThan", "2020-01-02T10:00:00+02:00", "\"HIRED\" < :P0", "2020-01-02 10:00:00 +02:00")]
    [InlineData("SAL", "EqualTo", "1", null, null)]
    public void FiltersBecomeWhereExpressions(string column, string op, string value, string where, string bound)
    {
        var gateway = _cmdlet.Gateway();
        var schema = gateway.GetSchemaTable("EMP");
        if (where == null)
        {
            Assert.Throws<InvalidColumnException>(() => _cmdlet.Filters(schema, new { id = column, op, value }).ToList());
            return;
        }

        gateway.DeleteFrom("EMP").Where(_cmdlet.Filters(schema, new { id = column, op, value })).Execute();

        var sent = Assert.Single(_db.Data);
        Assert.Equal("DELETE FROM \"EMP\" WHERE " + where, sent.Text);
        var parameter = sent.Parameters.Values.SingleOrDefault();
        Assert.Equal(bound, parameter is Oracle.ManagedDataAccess.Types.OracleTimeStampTZ stamp
            ? new DateTimeOffset(stamp.Value, stamp.GetTimeZoneOffset()).ToString("yyyy-MM-dd HH:mm:ss zzz") : (string)parameter);
    }

    // Row limits: ROW for one, PERCENT always ROWS, WITH TIES in place of ONLY, an offset alone without a positive top.
    [Theory]
    [InlineData(1, 0, false, false, " FETCH FIRST 1 ROW ONLY")]
    [InlineData(10, 0, true, true, " FETCH FIRST 10 PERCENT ROWS WITH TIES")]
    [InlineData(0, 5, false, false, " OFFSET 5 ROWS")]
    public void SelectLimitsRows(int top, int offset, bool percent, bool withTies, string limit)
    {
        var gateway = _cmdlet.Gateway();

        gateway.SelectFrom("EMP").Top(top).Offset(offset).Percent(percent).WithTies(withTies).Execute();

        Assert.Equal("SELECT \"EMPNO\", \"ENAME\", \"HIRED\" FROM \"EMP\"" + limit, Assert.Single(_db.Data).Text);
    }

    // Procedure arguments: a name that is not an argument, or a type the module does not know, is refused.
    [Fact]
    public void ProcedureArgumentsAreChecked()
    {
        _db.Answer = c => Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" }, new object[] { "P_ID", "NUMBER", "IN" });
        var procedure = _cmdlet.Gateway().GetProcedureInfo("P");
        Assert.Throws<InvalidColumnException>(() => _cmdlet.Values(procedure, new Hashtable { ["P_X"] = 1 }));

        _db.Answer = c => Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" }, new object[] { "P_ID", "OBJECT", "IN" });
        Assert.Throws<ProcedureInfoException>(() => _cmdlet.Gateway().GetProcedureInfo("P"));
    }

    // Procedure arguments of the binary and interval types load with their types.
    [Fact]
    public void ProcedureBinaryAndIntervalArgumentsLoad()
    {
        _db.Answer = c => Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" },
            new object[] { "P_FILE", "BFILE", "IN" }, new object[] { "P_DATA", "BLOB", "IN" }, new object[] { "P_SPAN", "INTERVAL DAY TO SECOND", "OUT" });

        var procedure = _cmdlet.Gateway().GetProcedureInfo("P");

        Assert.Equal("Byte[] BFile, Byte[] Blob, TimeSpan IntervalDS", string.Join(", ", procedure.Parameters.Select(p => $"{p.DataType.Name} {p.ProviderType}")));
    }

    // Designer: Select-OracleRow lists tables, then offers the table's parameters, filters with their operators and outputs.
    [Fact]
    public void DesignSelectOffersTableColumns()
    {
        _db.Table("DEPT", ("DEPTNO", typeof(decimal), null, false));
        var properties = new Dictionary<string, object>(Connection) { ["Table Name"] = "EMP" };

        var lines = DesignerHost.Design(new DiscoveryGateway(), "Select-OracleRow", properties).Lines().ToList();

        Assert.Contains("discovery Table Name: Value=EMP, Options=[DEPT, EMP]", lines);
        Assert.Contains(lines, l => l.StartsWith("filter ENAME:") && l.Contains(Evmeto.IntegrationModule.Discovery.FilterOperator.String.ToString()));
        Assert.Contains(lines, l => l.StartsWith("filter EMPNO:") && l.Contains(Evmeto.IntegrationModule.Discovery.FilterOperator.Numeric.ToString()));
        Assert.Contains(lines, l => l.StartsWith("output HIRED: DataType=System.DateTimeOffset"));
        Assert.Contains(lines, l => l.StartsWith("parameter Order By:"));
    }

    // Designer: Insert-OracleRow offers each writable column as a dynamic parameter, mandatory where NULL is not allowed;
    // Show All lists tables qualified by owner.
    [Fact]
    public void DesignInsertOffersWritableColumns()
    {
        var properties = new Dictionary<string, object>(Connection) { ["Table Name"] = "EMP", ["Show All"] = "True" };

        var lines = DesignerHost.Design(new DiscoveryGateway(), "Insert-OracleRow", properties).Lines().ToList();

        Assert.Contains("discovery Table Name: Value=EMP, Options=[SCOTT.EMP]", lines);
        Assert.Contains(lines, l => l.StartsWith("parameter EMPNO:") && l.Contains("Mandatory=True") && l.Contains("Dynamic=True"));
        Assert.Contains(lines, l => l.StartsWith("parameter ENAME:") && l.Contains("Mandatory=False"));
    }

    // Designer: Invoke-OracleProcedure offers a CLOB argument as text, as it does an NCLOB one, in and out.
    [Fact]
    public void DesignProcedureOffersClobArgumentAsText()
    {
        _db.Answer = c => c.CommandText.Contains("USER_PROCEDURES") ? Database.Rows(new[] { "OBJECT_NAME" }, new object[] { "SET_NOTE" })
            : Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" }, new object[] { "P_NOTE", "CLOB", "IN/OUT" });
        var properties = new Dictionary<string, object>(Connection) { ["Procedure Name"] = "SET_NOTE" };

        var lines = DesignerHost.Design(new DiscoveryGateway(), "Invoke-OracleProcedure", properties).Lines().ToList();

        Assert.Contains(lines, l => l.StartsWith("parameter P_NOTE:") && l.Contains("DataType=System.String"));
        Assert.Contains(lines, l => l.StartsWith("output P_NOTE:") && l.Contains("DataType=System.String"));
    }

    // Finalizers: each activity's parameter set and the mappings to the cmdlet's parameters.
    [Theory]
    [InlineData("Select-OracleRow", "Default", "-TableName 'EMP'")]
    [InlineData("Update-OracleRow", "Default", "-Values @{")]
    [InlineData("Delete-OracleRow", "Default", "-CommandTimeout ${Command Timeout}")]
    [InlineData("Insert-OracleRow", "Default", "-Values @{")]
    [InlineData("Invoke-OracleProcedure", "Default", "-ProcedureName 'GET_NAME'")]
    [InlineData("Invoke-OracleCommand", "ExecuteNonQuery", "-ExecuteNonQuery $true")]
    public void FinalizeMapsCmdletParameters(string activity, string parameterSet, string mapping)
    {
        _db.Answer = c => Database.Rows(new[] { "ARGUMENT_NAME", "DATA_TYPE", "IN_OUT" }, new object[] { "P_ID", "NUMBER", "IN" });
        var properties = new Dictionary<string, object>(Connection) { ["Table Name"] = "EMP", ["Procedure Name"] = "GET_NAME", ["Execute Mode"] = "ExecuteNonQuery" };

        var lines = DesignerHost.Finalize(new DiscoveryGateway(), activity, properties, new Dictionary<string, object> { ["ENAME"] = "Ada", ["P_ID"] = 7 }).Lines().ToList();

        Assert.Contains("parameter set: " + parameterSet, lines);
        Assert.Contains(lines, l => l.StartsWith(mapping));
    }

    // Designer: an unknown activity and a missing table name are refused.
    [Fact]
    public void DesignerRefusesUnknownActivityAndMissingTable()
    {
        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(new DiscoveryGateway(), "Get-OracleRow", Connection));
        Assert.Throws<MissingParameterException>(() => DesignerHost.Finalize(new DiscoveryGateway(), "Delete-OracleRow", Connection));
    }
}
