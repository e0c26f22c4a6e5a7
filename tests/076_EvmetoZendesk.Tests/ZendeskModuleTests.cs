using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Exception;
using Evmeto.Zendesk.Commands;
using Evmeto.Zendesk.Discovery;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Extensions;
using Evmeto.Zendesk.Library.Domain;
using Evmeto.Zendesk.Library.Exception;
using Evmeto.Zendesk.Library.Helpers;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json.Linq;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;
using Zendesk.Stub;

/// <summary>
/// Module 076 behind its licence check, against the Zendesk stand-in started in-process on a free 127.0.0.1 port.
/// </summary>
public class ZendeskModuleTests : IDisposable
{
    static readonly Assembly Module = typeof(ZendeskCommand).Assembly;
    readonly ZendeskServer _server = new ZendeskServer();
    readonly Dictionary<string, object> _connection;
    readonly IZendeskClient _client;
    readonly long _fieldId;

    public ZendeskModuleTests()
    {
        ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
            errors == System.Net.Security.SslPolicyErrors.None || certificate.GetCertHashString() == ZendeskServer.Certificate.GetCertHashString();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server.Start(port);
        // Every test starts with one active integer field titled "Seats". Tests name it as
        // custom_field_{_fieldId}.
        _fieldId = _server.Add("ticket_fields", new JObject { ["type"] = "integer", ["title"] = "Seats", ["active"] = true });
        // SubDomain carries host, port and a path. The values are objects for the designer
        // properties and are turned into strings for the client on the next line.
        _connection = new Dictionary<string, object> { ["SubDomain"] = $"127.0.0.1:{port}/t", ["Username"] = _server.Email, ["Token"] = _server.Token };
        _client = DiscoveryGateway.CreateZendeskClient(_connection.ToDictionary(p => p.Key, p => (string)p.Value));
    }

    public void Dispose() => _server.Stop();

    // The Values hashtable as New-/Set-ZendeskTicket convert it before they send it.
    IDictionary<string, object> Values(params object[] pairs) => new ZendeskRuntimeMapper(_client).ConvertToTicketDictionary(
        new Hashtable(Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1])));

    long NewTicket(string subject, string status = "open") => _client.NewTicket(Values("subject", subject, "status", status, "comment", subject)).Id.Value;

    /// <summary>
    /// PSObject.Properties gives null for an unknown name, so asking for a property the record
    /// lacks throws here instead of returning null.
    /// </summary>
    static object Get(object record, string name) => PSObject.AsPSObject(record).Properties[name].Value;

    // New-ZendeskTicket: Values mapped (arrays, ids, custom fields by id) and sent.
    [Fact]
    public void NewTicketSendsMappedValues()
    {
        // The id 7 is sent as a string and comes back as a long. custom_field_999 has no
        // definition and is dropped, not refused, so only the Seats value remains.
        var id = _client.NewTicket(Values("Subject", "Printer", "comment", "down", "tags", "vip", "assignee_id", "7", $"custom_field_{_fieldId}", 42, "custom_field_999", "x")).Id.Value;

        var ticket = _client.GetTicket(id);
        // A missing assignee compares as 0, so the tuple still fails on the other three values.
        Assert.Equal(("Printer", "down", "vip", 7L), (ticket.Subject, ticket.Description, string.Join(",", ticket.Tags), ticket.AssigneeId ?? 0));
        // The integer 42 is stored and read back as the string "42".
        Assert.Equal(new object[] { "42" }, ticket.CustomFields.Select(f => f.Value));
    }

    // Set-ZendeskTicket: the same Values update each ticket; Get-ZendeskComment writes the comments in the order asked.
    [Fact]
    public void SetTicketUpdatesAndCommentsFollow()
    {
        var id = NewTicket("Printer");

        // email_cc_ids mixes an int and a string. Both must convert to user ids.
        var updated = _client.UpdateTicket(id, Values("status", "solved", "comment", "fixed", "email_cc_ids", new object[] { 3, "4" }));

        Assert.Equal("solved", _client.GetTicket(updated.Id.Value).Status);
        // With "desc" the newest comment comes first: the update's "fixed", then the creating
        // comment "Printer".
        Assert.Equal(new[] { "fixed", "Printer" }, _client.GetComments(id, "desc").Select(c => Get(c.ToPsObject(), "Body")));
    }

    // Remove-ZendeskTicket: one id through DeleteTicket, several through DeleteTickets.
    [Fact]
    public void RemoveTicketDeletesOneOrMany()
    {
        var ids = new[] { NewTicket("a"), NewTicket("b"), NewTicket("c") };

        _client.DeleteTicket(ids[0], false);
        // One soft delete and two permanent ones. Only ids[0] may therefore show up among the
        // deleted tickets.
        var removed = _client.DeleteTickets(ids.Skip(1).ToArray(), true);

        Assert.Equal(ids.Skip(1), removed);
        Assert.Equal(new long?[] { ids[0] }, _client.GetDeletedTickets().Select(t => t.Id));
    }

    // Get-ZendeskRecord: each parameter set's branch as the command runs it, writing PSObjects.
    [Theory]
    [InlineData("GetRecordById", "Ticket", "Subject=Printer Seats=5")]
    [InlineData("GetRecordById", "User", "Name=Agent")]
    [InlineData("GetRecordByFilter", "Ticket", "Subject=Toner")]
    [InlineData("GetRecordByQuery", "Group", "Name=Support")]
    [InlineData("GetRecords", "Organization", "Name=Acme")]
    public void GetRecordWritesRecords(string branch, string recordType, string expected)
    {
        var printer = _client.NewTicket(Values("subject", "Printer", "comment", "x", $"custom_field_{_fieldId}", "5")).Id.Value;
        NewTicket("Toner", "pending");
        _server.Add("groups", new JObject { ["name"] = "Support" });
        _server.Add("organizations", new JObject { ["name"] = "Acme" });
        var command = new GetRecordCommand
        {
            RecordType = recordType, Query = "name:Support", RecordId = new[] { recordType == "User" ? _server.AgentId : printer },
            Filters = new[] { new PSObject(new { id = "status", op = "NotEqualTo", value = "new" }) },
            CommandRuntime = new CommandResult()
        };
        // Only the query branch takes the query as a second argument.
        var arguments = branch == "GetRecordByQuery" ? new object[] { _client, command.Query } : new object[] { _client };

        // The private branch methods are called by reflection, so each one runs with this client
        // and this command's properties.
        typeof(GetRecordCommand).GetMethod(branch, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, arguments);

        var record = Assert.Single(((CommandResult)command.CommandRuntime).Output);
        // The expected string is rebuilt as name=value from the record for each name it lists. For
        // example, "Subject=Printer Seats=5" checks the subject and the Seats custom field read by
        // its title.
        Assert.Equal(expected, string.Join(" ", expected.Split(' ').Select(e => e.Split('=')[0]).Select(n => n + "=" + Get(record, n))));
    }

    // A ticket with no entry for one custom field definition: Get-ZendeskRecord writes that field as null.
    [Fact]
    public void TicketWithoutAFieldValueWritesNull()
    {
        var id = _client.NewTicket(Values("subject", "Printer", "comment", "x", $"custom_field_{_fieldId}", "5")).Id.Value;
        // Room is defined only after the ticket exists, so the ticket carries no value for it.
        _server.Add("ticket_fields", new JObject { ["type"] = "text", ["title"] = "Room", ["active"] = true });

        var record = _client.GetTicket(id).ToPsObject(_client.GetTicketCustomFields());

        // Seats was sent as "5" and comes back typed as a long.
        Assert.Equal(5L, Get(record, "Seats"));
        Assert.Null(Get(record, "Room"));
    }

    // Two custom fields of one title: Get-ZendeskRecord writes both, each under an output name the designer shows.
    [Fact]
    public void TicketFieldsSharingATitleAreBothWritten()
    {
        // This second field shares the title "Seats" with the one from the constructor.
        var second = _server.Add("ticket_fields", new JObject { ["type"] = "integer", ["title"] = "Seats", ["active"] = true });
        var id = _client.NewTicket(Values("subject", "Printer", "comment", "x", $"custom_field_{_fieldId}", "5", $"custom_field_{second}", "6")).Id.Value;
        var properties = new Dictionary<string, object>(_connection) { ["Record Type"] = "Ticket", ["Search By"] = "Filters" };

        var record = _client.GetTicket(id).ToPsObject(_client.GetTicketCustomFields());
        var outputs = DesignerHost.Design(Designer.Gateway(Module), "Get-ZendeskRecord", properties).Items.Where(i => i.Kind == "output");

        // The second field cannot be written under the shared title, so it appears under
        // custom_field_{id}.
        Assert.Equal(6L, Get(record, $"custom_field_{second}"));
        // The record's property names and their order must equal the designer's output display
        // names.
        Assert.Equal(outputs.Select(o => o.Settings["DisplayName"]), record.Properties.Select(p => p.Name));
    }

    // The cmdlets stop at the licence check: an empty key before validation, a bad key in it.
    [Theory]
    [InlineData("", typeof(ConnectionException))]
    [InlineData("not-a-licence", typeof(LicensingException))]
    public void CmdletRefusesWithoutLicence(string key, Type refusal)
    {
        // An empty key is refused before validation with ConnectionException. A non-empty bad key
        // fails validation with LicensingException.
        var connection = new Hashtable(_connection) { ["LicenseKey"] = key };
        Assert.Throws(refusal, () => CmdletHost.Invoke(CmdletHost.Find(Module, "New-ZendeskTicket"),
            new Dictionary<string, object> { ["Connection"] = connection, ["Values"] = new Hashtable { ["subject"] = "s", ["comment"] = "c" } }));
        // The refusal happens before anything is sent, so no ticket exists.
        Assert.Empty(_client.GetTickets());
    }

    // Each activity designed against the stand-in and finalized with every designed parameter: each reaches a cmdlet parameter.
    [Theory]
    [InlineData("New-ZendeskTicket", null, null, "parameter comment: DisplayName=Comment, DataType=System.String, Mandatory=True, Dynamic=True")]
    [InlineData("Set-ZendeskTicket", null, null, "parameter custom_field_{0}: DisplayName=Seats, DataType=System.Int64, Dynamic=True")]
    [InlineData("Remove-ZendeskTicket", null, null, "parameter Permanently: DataType=System.Boolean, Mandatory=False")]
    [InlineData("Get-ZendeskComment", null, null, "output body: DisplayName=Body, DataType=System.String")]
    [InlineData("Get-ZendeskRecord", "Ticket", "Filters", "filter created: DisplayName=Created At (UTC), DataType=System.DateTime, Operators=EqualTo, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo")]
    [InlineData("Get-ZendeskRecord", "Ticket", "Filters", "filter tags: DisplayName=Tags, DataType=System.String, Operators=Matches, DoesNotMatch")]
    [InlineData("Get-ZendeskRecord", "User", "Record Id", "parameter Record ID: Mandatory=True, DataType=System.Int64, AllowEmptyString=True")]
    [InlineData("Get-ZendeskRecord", "Group", "Query", "parameter Order By: DataType=System.String, Options=[Created At, Updated At]")]
    public void ActivityDesignsAndFinalizes(string activity, string recordType, string searchBy, string expectedLine)
    {
        var gateway = Designer.Gateway(Module);
        var properties = new Dictionary<string, object>(_connection);
        if (recordType != null) { properties["Record Type"] = recordType; properties["Search By"] = searchBy; }

        var design = DesignerHost.Design(gateway, activity, properties);
        // Each designed parameter gets a distinct value "v-" + id, so each one can be traced into
        // the mappings.
        var set = design.Parameters.ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        var filters = design.Items.Where(i => i.Kind == "filter").Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id));
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);

        // Only expected lines that contain {0} change; there the constructor's field id is filled
        // in.
        Assert.Contains(string.Format(expectedLine, _fieldId), design.Lines());
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every mapping key must name a property of the cmdlet type.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        // Every value given, filters included, must appear single-quoted in some mapping.
        Assert.All(set.Values.Concat(filters.Select(f => f.Value)), v => Assert.Contains(final.Mappings, m => m.Value.Contains("'" + v + "'")));
    }

    // Query terms from the filters the designer writes (operator names as the runtime parser reads them).
    [Theory]
    [InlineData("status", "EqualTo", "open", "status:open")]
    [InlineData("status", "NotEqualTo", "open", "-status:open")]
    [InlineData("priority", "LessThanOrEqualTo", "high", "priority<=high")]
    [InlineData("tags", "Matches", "a b", "tags:\"a b\"")]
    [InlineData("tags", "DoesNotMatch", "", "-tags:none")]
    [InlineData("assignee", "Matches", null, "assignee:none")]
    [InlineData("created", "EqualTo", "2024-03-05T10:00:00", "created:2024-03-05")]
    [InlineData("created", "GreaterThan", "2024-03-05T10:00:00Z", "created>2024-03-05T10:00:00+00:00")]
    [InlineData("has_attachment", "NotEqualTo", "true", "-has_attachment:True")]
    [InlineData("unknown", "EqualTo", "x", "unknown:")]
    public void QueryBuiltFromFilters(string id, string op, string value, string expected)
    {
        // Values ending in "Z" are passed as DateTimeOffset and give a full timestamp with +00:00.
        // Plain date strings with EqualTo give the date only. A null value stays null.
        var filter = new PSObject(new { id, op, value = value != null && value.EndsWith("Z") ? (object)DateTimeOffset.Parse(value) : value });

        // A second filter is appended to show that terms are joined by one space in the order
        // given.
        Assert.Equal(expected + " status:new", ZendeskQueryBuilder.BuildQuery(new[] { filter, new PSObject(new { id = "status", op = "EqualTo", value = "new" }) },
            ZendeskPropertyInfo.GetFilters(typeof(Ticket))));
    }

    // Dates in query terms keep the Gregorian year and ':' under any thread culture.
    [Theory]
    [InlineData("th-TH", "EqualTo", "2024-03-05T10:00:00", "created:2024-03-05")]
    [InlineData("fi-FI", "GreaterThan", "2024-03-05T10:00:00Z", "created>2024-03-05T10:00:00+00:00")]
    public void QueryDatesIgnoreThreadCulture(string culture, string op, string value, string expected)
    {
        var thread = System.Threading.Thread.CurrentThread;
        var before = thread.CurrentCulture;
        // th-TH formats with the Thai Buddhist calendar by default (2024 would print as 2567), and
        // fi-FI uses '.' as its time separator.
        thread.CurrentCulture = new System.Globalization.CultureInfo(culture);
        try
        {
            Assert.Equal(expected, ZendeskQueryBuilder.BuildQuery(new[] { new PSObject(new { id = "created", op, value }) },
                ZendeskPropertyInfo.GetFilters(typeof(Ticket))));
        }
        finally
        {
            // The culture is restored even on failure, so other tests on this thread are
            // unaffected.
            thread.CurrentCulture = before;
        }
    }

    /// <summary>
    /// Subject has no "none" form, unlike tags and assignee, so a null or empty value is refused.
    /// </summary>
    [Theory]
    [InlineData(null, "The specified filter does not support the null value. Use ! operator to invert the filter.")]
    [InlineData("", "The specified filter does not support the empty string. Use ! operator to invert the filter.")]
    public void QueryRefusesEmptyValuesWithoutNone(string value, string message) =>
        Assert.Equal(message, Assert.Throws<ZendeskException>(() => ZendeskQueryBuilder.BuildQuery(
            new[] { new PSObject(new { id = "subject", op = "Matches", value }) }, ZendeskPropertyInfo.GetFilters(typeof(Ticket)))).Message);

    // Value conversion: single values to arrays, mixed arrays, offsets, and the mapper's refusals.
    [Fact]
    public void ValuesConvert()
    {
        var converter = new ZendeskValueConverter();

        Assert.Equal(new[] { "vip" }, converter.Convert("vip", typeof(string[])));
        Assert.Equal(new[] { 1L, 2L }, converter.Convert(new object[] { 1, "2" }, typeof(long[])));
        // The UTC offset is dropped and 10:00 is kept. DateTime equality ignores Kind.
        Assert.Equal(new DateTime(2024, 3, 5, 10, 0, 0), converter.Convert(DateTimeOffset.Parse("2024-03-05T10:00:00Z"), typeof(DateTime)));
        // Null converts to null even for a value type.
        Assert.Null(converter.Convert(null, typeof(long)));
        // email_cc_ids is mapped to email_ccs, holding one UserInfo per id.
        Assert.Equal(new long?[] { 3, 4 }, ((IEnumerable<Ticket.UserInfo>)Values("email_cc_ids", new object[] { 3, "4" })["email_ccs"]).Select(u => u.UserId));
        // An unknown plain field name is refused, unlike an unknown custom_field_ id.
        Assert.Throws<ConnectionException>(() => Values("no_such_field", 1));
    }
}
