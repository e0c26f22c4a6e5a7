/*
 * Tests the PowerShell module's gateway, its licence check and its cmdlets' data paths against the
 * shared fixture server. The gateway tests design each activity from connection properties, fill
 * every designed parameter and the first filter, and finalize, then check the mappings against the
 * cmdlet's real properties. The other tests take the RestClient or attachment service from a
 * fixture-built cmdlet. ServiceNowRuntimeMapper converts the value tables and filters the way the
 * cmdlets do, and results are read back from the server's store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Text;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Management.Common.Exception;
using Evmeto.ServiceNow.Commands;
using Evmeto.ServiceNow.Discovery;
using Evmeto.ServiceNow.Domain;
using PowerShell.Host;
using PowerShell.Host.Design;
using Xunit;

/// <summary>Module 041: its gateway against the stand-in, and its cmdlets behind the licence check.</summary>
[Collection("ServiceNow")]
public class ModuleTests
{
    private static readonly Assembly Module = typeof(ServiceNowCommandBase).Assembly;
    private readonly ServiceNowFixture sn;

    public ModuleTests(ServiceNowFixture sn) { this.sn = sn; }

    private Dictionary<string, object> Properties(params string[] pairs)
    {
        // These defaults point every design at the fixture server with its admin login.
        var properties = new Dictionary<string, object> { ["ServiceNowUrl"] = sn.Server.Url, ["UserName"] = "admin", ["Password"] = "secret" };
        // Each pair splits at its first '=', so values may contain '='. A key given here replaces
        // a default.
        foreach (var pair in pairs) properties[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
        return properties;
    }

    /// <summary>
    /// Builds the id, op and value properties that the mapper reads from each filter object.
    /// </summary>
    private static PSObject Filter(string id, string op, object value)
    {
        var filter = new PSObject();
        filter.Properties.Add(new PSNoteProperty("id", id));
        filter.Properties.Add(new PSNoteProperty("op", op));
        filter.Properties.Add(new PSNoteProperty("value", value));
        return filter;
    }

    // New-ServiceNowRecord as it maps its Values and sends them.
    private string NewRecord(string description, string category = "software") =>
        new ServiceNowTableClient("incident", sn.Cmdlet<NewRecordCommand>().RestClient).InsertRecord(
            new ServiceNowRuntimeMapper(null).Convert(new Hashtable { ["short_description"] = description, ["category"] = category }));

    /// <summary>
    /// The design text names each dynamic parameter with the data type taken from the table schema,
    /// such as Int32 for priority. Get and Count show filters instead, because Search By is
    /// Filters.
    /// </summary>
    [Theory]
    [InlineData("New-ServiceNowRecord", "parameter short_description: Dynamic=True, Mandatory=True, Description=, DataType=System.String, DisplayName=Short description")]
    [InlineData("Set-ServiceNowRecord", "parameter priority: Dynamic=True, Mandatory=False, Description=, DataType=System.Int32, DisplayName=Priority")]
    [InlineData("Get-ServiceNowRecord", "filter category:")]
    [InlineData("Get-ServiceNowRecordCount", "filter short_description:")]
    [InlineData("Remove-ServiceNowRecord", "parameter Sys ID:")]
    [InlineData("Import-ServiceNowRecord", "parameter u_short_description:")]
    [InlineData("Add-ServiceNowAttachmentContent", "parameter Content:")]
    [InlineData("Get-ServiceNowAttachmentContent", "parameter Sys ID:")]
    [InlineData("Get-ServiceNowAttachmentInfo", "parameter Sys ID:")]
    public void Gateway_DesignsAndFinalizesEachActivity(string activity, string expected)
    {
        var gateway = Designer.Gateway(Module);
        // Import activities need a staging table; every other activity uses the incident table.
        var table = activity.StartsWith("Import") ? "Incident Import [u_incident_import]" : "Incident [incident]";
        var properties = Properties("Table Name=" + table, "Import Set=" + table, "Search By=Filters");
        var design = DesignerHost.Design(gateway, activity, properties);
        Assert.Contains(design.Lines(), l => l.StartsWith(expected, StringComparison.Ordinal));

        // Every designed parameter except Connection gets a value "v-" plus its id.
        var set = design.Parameters.Where(p => p.Id != "Connection").ToDictionary(p => p.Id, p => (object)("v-" + p.Id));
        // Only the first filter item is finalized, as an EqualTo on its own "v-" value.
        var filters = design.Items.Where(i => i.Kind == "filter").Take(1).Select(f => new FilterValue(f.Id, "EqualTo", "v-" + f.Id)).ToList();
        var final = DesignerHost.Finalize(gateway, activity, properties, set, filters);
        var cmdletParameters = CmdletHost.Find(Module, activity).GetProperties().Select(p => p.Name);
        // Every mapping key must be a property on the cmdlet, or the finalized script would bind
        // to a parameter that does not exist.
        Assert.Empty(final.Mappings.Select(m => m.Key).Except(cmdletParameters));
        if (cmdletParameters.Contains("TableName"))
        {
            // The TableName mapping carries the element name parsed from the label, in single
            // quotes.
            Assert.Contains(final.Mappings, m => m.Key == "TableName" && m.Value.Contains(table.Contains("import") ? "'u_incident_import'" : "'incident'"));
        }
    }

    [Fact]
    public void Gateway_RefusesAnUnknownActivity()
    {
        // An activity name that the gateway does not offer throws DiscoveryException.
        Assert.Throws<DiscoveryException>(() => DesignerHost.Design(Designer.Gateway(Module), "Get-ServiceNowThing", Properties()));
    }

    [Fact]
    public void Cmdlets_WithoutAValidLicence_AreRefused()
    {
        var parameters = new Dictionary<string, object> { ["TableName"] = "incident", ["Values"] = new Hashtable { ["short_description"] = "refused" } };
        // A connection carrying an invalid licence is refused with LicensingException.
        parameters["Connection"] = sn.Connection("not-a-licence");
        Assert.Throws<LicensingException>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "New-ServiceNowRecord"), parameters));
        parameters["Connection"] = sn.Connection();
        // With the fixture's own connection, the call still throws a RuntimeException.
        Assert.Throws<RuntimeException>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "New-ServiceNowRecord"), parameters));
        // Neither refused call left a record behind.
        Assert.Empty(sn.Rows("incident", "short_description=refused"));
    }

    [Fact]
    public void NewGetSetRemoveAndCount_Records()
    {
        var sysId = NewRecord("Module record", "hardware");
        var mapper = new ServiceNowRuntimeMapper(null);
        var client = new ServiceNowTableClient("incident", sn.Cmdlet<GetRecordCommand>().RestClient);

        // Get-ServiceNowRecord -Filters and Get-ServiceNowRecordCount -Filters: the filters the finalizer writes.
        var query = mapper.BuildEncodedQuery(new[] { Filter("short_description", "StartsWith", "Module rec"), Filter("category", "EqualTo", "hardware") });
        // Filters are joined with "^" in the order given. StartsWith becomes STARTSWITH and
        // EqualTo becomes "=".
        Assert.Equal("short_descriptionSTARTSWITHModule rec^category=hardware", query);
        var found = client.GetRecords(query, 0, 10, null, true, true).Select(r => mapper.ToPsObject("incident", r)).Single();
        Assert.Equal(sysId, found.Properties["sys_id"].Value);
        // ToPsObject adds the table name as a TableName property on each record.
        Assert.Equal("incident", found.Properties["TableName"].Value);
        Assert.Equal(1, client.GetRecordCount(query));

        // Set-ServiceNowRecord: Values with the sys_id of each record.
        var values = mapper.Convert(new Hashtable { ["priority"] = 2 });
        // Set-ServiceNowRecord picks the record to update by the sys_id inside Values.
        values["sys_id"] = sysId;
        client.UpdateRecord(values);
        // The server returns priority as the text "2".
        Assert.Equal("2", client.GetRecord(sysId).GetValue("priority"));

        // Remove-ServiceNowRecord.
        client.DeleteRecord(sysId);
        // GetRecord gives null for a deleted record instead of throwing.
        Assert.Null(client.GetRecord(sysId));
    }

    [Fact]
    public void ImportRecord_ReportsTheTransformedRecord()
    {
        var values = new ServiceNowRuntimeMapper(null).Convert(new Hashtable { ["u_number"] = "INC9990077", ["u_short_description"] = "From module" });
        // The staging row is transformed into an incident, and the result reports the target
        // table, its status and the new record's sys_id.
        var result = new ImportSetService(sn.Cmdlet<ImportRecordCommand>().RestClient).InsertImportSet("u_incident_import", values).Result.Single();
        Assert.Equal("incident", result.Table);
        Assert.Equal("inserted", result.Status);
        // The staged u_number was written to the incident's number field.
        Assert.Equal("INC9990077", sn.Server.Store.Get("incident", result.SysId)["number"]);
    }

    [Fact]
    public void Attachments_AddListAndGetContent_AndAMissingOneIsRefused()
    {
        var sysId = NewRecord("Module attachment");
        var service = sn.Cmdlet<AddAttachmentContentCommand>().GetAttachmentService();
        var uploaded = service.UploadAttachment(new AttachmentUploadInfo
        {
            Attachment = Encoding.UTF8.GetBytes("a,b"), AttachmentFileName = "data.txt", TableName = "Incident [incident]".ParseTableName(),
            TableSysId = sysId, ContentType = MimeType.SelectMimeType("data.txt").MediaType
        });
        var listed = service.ListAttachments("incident", sysId).Single();
        // The listing reports the file name, the content type and the size in bytes: three for
        // "a,b".
        Assert.Equal(("data.txt", "text/plain", 3L), (listed.FileName, listed.ContentType, listed.Size));
        Assert.Equal("a,b", Encoding.UTF8.GetString(service.DownloadAttachment(uploaded.SysId)));
        // A missing attachment yields a client exception whose message contains NotFound.
        Assert.Contains("NotFound", Assert.Throws<Evmeto.IntegrationLibrary.ServiceNow.Exceptions.ServiceNowClientException>(() => service.DownloadAttachment("missing")).Message);
        // An upload to a record that does not exist is refused.
        Assert.Throws<Evmeto.IntegrationLibrary.ServiceNow.Exceptions.ServiceNowClientException>(() => service.UploadAttachment(new AttachmentUploadInfo
        {
            Attachment = new byte[1], AttachmentFileName = "x.bin", TableName = "incident", TableSysId = "missing", ContentType = "application/octet-stream"
        }));
    }

    [Fact]
    public void GetRefreshToken_RunsFromTheHost_AndTheTokenAuthenticatesLaterCalls()
    {
        var result = CmdletHost.Invoke(CmdletHost.Find(Module, "Get-ServiceNowRefreshToken"), new Dictionary<string, object>
        {
            ["AuthorizationUrl"] = sn.Server.Url + "/oauth_token.do", ["ClientId"] = "client", ["ClientSecret"] = "client-secret",
            ["Credential"] = "admin:secret"
        });
        // The cmdlet writes exactly one output, the refresh token as a string.
        var refreshToken = (string)result.Output.Single();

        var connection = new Hashtable
        {
            ["ServiceNowUrl"] = sn.Server.Url, ["AuthorizationUrl"] = sn.Server.Url + "/oauth_token.do", ["ClientId"] = "client",
            ["ClientSecret"] = "client-secret", ["RefreshToken"] = refreshToken
        };
        // A connection holding only the client id, secret and refresh token, with no user name or
        // password, must authenticate.
        var client = new ServiceNowTableClient("incident", new GetRecordCommand { Connection = connection }.RestClient);
        Assert.NotEmpty(client.GetRecords("", 0, 1, null, true, true));

        var error = Assert.ThrowsAny<Exception>(() => CmdletHost.Invoke(CmdletHost.Find(Module, "Get-ServiceNowRefreshToken"), new Dictionary<string, object>
        {
            ["AuthorizationUrl"] = sn.Server.Url + "/oauth_token.do", ["ClientId"] = "client", ["ClientSecret"] = "client-secret",
            ["Credential"] = "admin:wrong"
        }));
        // A wrong password surfaces as a failure to generate the token.
        Assert.Contains("Failed to generate refresh token", error.Message);
    }
}
