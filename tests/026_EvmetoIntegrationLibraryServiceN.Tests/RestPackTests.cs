/*
 * Runs each activity of the Orchestrator REST pack through the fixture. sn.Run takes an activity's
 * display name, its labelled inputs and any filter criteria, and returns the published response
 * together with the activity instance. Outcomes are checked through published values, response
 * items, activity properties such as RecordCount, and the rows held in the server's store.
 * NewIncident inserts the records that most tests begin with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Activities;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;
using static ServiceNowFixture;

/// <summary>Pack 037's activities, each run behind its licence check against the stand-in.</summary>
[Collection("ServiceNow")]
public class RestPackTests
{
    private readonly ServiceNowFixture sn;

    public RestPackTests(ServiceNowFixture sn) { this.sn = sn; }

    /// <summary>
    /// Inputs are given by column label, and the new record's id is read back from the published
    /// "Sys ID".
    /// </summary>
    private string NewIncident(string description, string category = "Software") =>
        (string)Published(sn.Run("Insert Record", Inputs("Table Name=Incident [incident]", "Short description=" + description, "Category=" + category)).Response, "Sys ID");

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        foreach (var activity in ActivityHost.Activities(typeof(ServiceNowActivityBase).Assembly))
        {
            // Every activity in the pack designs to a non-empty input list. A bare Run with empty
            // inputs fails inside the licence validator.
            Assert.NotEmpty(ActivityHost.Design(activity, sn.Settings, null).Inputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, sn.Settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }

        // Once Table Name is given, the design adds the table's columns as inputs, such as
        // Category.
        var insert = ActivityHost.Design(typeof(InsertRecordActivity), sn.Settings, Inputs("Table Name=Incident [incident]"));
        Assert.Contains(insert.Inputs, i => i.Name == "Category");
    }

    [Fact]
    public void InsertRecord_TakesChoiceLabelsAndPublishesSysId()
    {
        var sysId = NewIncident("Disk full", "Hardware");
        var row = sn.Server.Store.Get("incident", sysId);
        Assert.Equal("Disk full", row["short_description"]);
        // The label "Hardware" is stored as the choice value "hardware".
        Assert.Equal("hardware", row["category"]);
        // The server generates the record number with an INC prefix.
        Assert.StartsWith("INC", row["number"]);
    }

    [Fact]
    public void InsertRecord_UnknownChoiceLabelFails()
    {
        // A label that is not among the column's choices fails the insert.
        var error = Assert.ThrowsAny<Exception>(() => NewIncident("x", "Plumbing"));
        Assert.Contains("not a valid selection", error.Message);
    }

    [Fact]
    public void GetRecords_FiltersByLabelsAndPublishesRecords()
    {
        var sysId = NewIncident("VPN drops every hour", "Network");
        var (response, activity) = sn.Run("Get Records", Inputs("Table Name=Incident [incident]", "Record Limit=1000"),
            new FilterCriteria("Short description", Relation.Contains, "VPN drops"), new FilterCriteria("Category", Relation.EqualTo, "Network"));
        Assert.Equal(1, ((GetRecordsActivity)activity).RecordCount);
        // Each item is a list of label/value pairs.
        var item = response.Items.Single().ToDictionary(p => p.Key, p => p.Value);
        Assert.Equal(sysId, item["Sys ID"]);
        Assert.Equal("VPN drops every hour", item["Short description"]);
    }

    [Fact]
    public void QueryRecords_And_GetCount_UseTheEncodedQuery()
    {
        NewIncident("Query me one");
        NewIncident("Query me two");
        // "Order By" takes a label, and sorting on it puts "one" before "two".
        var (response, _) = sn.Run("Query Records", Inputs("Table Name=Incident [incident]", "Encoded Query=short_descriptionSTARTSWITHQuery me", "Order By=Short description"));
        Assert.Equal(new[] { "Query me one", "Query me two" }, response.Items.Select(i => i.Single(p => p.Key == "Short description").Value));

        // With Search By set to Query, the encoded query is used, and LIKE matches both records.
        var byQuery = (GetCountActivity)sn.Run("Get Count", Inputs("Table Name=Incident [incident]", "Search By=Query", "Encoded Query=short_descriptionLIKEQuery me")).Activity;
        Assert.Equal(2, byQuery.RecordCount);
        // With Search By set to Filters, only the criteria count, and EndsWith matches one record.
        var byFilters = (GetCountActivity)sn.Run("Get Count", Inputs("Table Name=Incident [incident]", "Search By=Filters"),
            new FilterCriteria("Short description", Relation.EndsWith, "me two")).Activity;
        Assert.Equal(1, byFilters.RecordCount);
    }

    [Fact]
    public void UpdateRecord_ThenDeleteRecord()
    {
        var sysId = NewIncident("Update me");
        sn.Run("Update Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId, "Short description=Updated"));
        Assert.Equal("Updated", sn.Server.Store.Get("incident", sysId)["short_description"]);
        // A single update raises sys_mod_count from 0 to 1, the field that ExcludeNewRecords tests
        // against.
        Assert.Equal("1", sn.Server.Store.Get("incident", sysId)["sys_mod_count"]);

        sn.Run("Delete Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId));
        Assert.Null(sn.Server.Store.Get("incident", sysId));
        // Deleting a second time fails, and the message says no record was found.
        var error = Assert.Throws<ServiceNowClientException>(() => sn.Run("Delete Record", Inputs("Table Name=Incident [incident]", "Sys ID=" + sysId)));
        Assert.Contains("No Record found", error.Message);
    }

    [Fact]
    public void ImportSet_InsertsThenCoalescesOnNumber()
    {
        var first = sn.Run("Import Set", Inputs("Import Set=Incident Import [u_incident_import]", "Number=INC9990001", "Short description=Imported"));
        Assert.Equal("inserted", first.Response.Items.Single().Single(p => p.Key == "Import Status").Value);
        // The published import set id starts with ISET.
        Assert.StartsWith("ISET", (string)Published(first.Response, "Import Set ID"));
        var designer = new ActivityDesigner();
        new ImportSetDesignContext(new DesignContext(designer, null, null), null, null).AddOutputs();
        // Every output the import-set design context declares appears as a key in the response
        // item.
        Assert.All(designer.Outputs, o => Assert.Contains(first.Response.Items.Single(), p => p.Key == o.Name));
        var second = sn.Run("Import Set", Inputs("Import Set=Incident Import [u_incident_import]", "Number=INC9990001", "Short description=Imported again"));
        Assert.Equal("updated", second.Response.Items.Single().Single(p => p.Key == "Import Status").Value);
        Assert.Equal("Imported again", sn.Rows("incident", "number=INC9990001").Single()["short_description"]);
    }

    [Fact]
    public void IdentifyAndReconcile_InsertsThenUpdatesTheIdentifiedItem()
    {
        // Wraps the values as a single cmdb_ci_server item and returns the activity's Result text.
        string Reconcile(string values) =>
            ((IdentifyAndReconcileActivity)sn.Run("Identify and Reconcile", Inputs("Payload={\"items\":[{\"className\":\"cmdb_ci_server\",\"values\":" + values + "}]}")).Activity).Result;
        Assert.Contains("INSERT", Reconcile("{\"name\":\"web01\",\"serial_number\":\"SN-1\"}"));
        // serial_number identifies the item, so the rename updates it instead of inserting a
        // second one.
        Assert.Contains("UPDATE", Reconcile("{\"name\":\"web01-renamed\",\"serial_number\":\"SN-1\"}"));
        Assert.Equal("web01-renamed", sn.Rows("cmdb_ci_server", "serial_number=SN-1").Single()["name"]);
        // A malformed payload throws ServiceNowClientException.
        Assert.Throws<ServiceNowClientException>(() => Reconcile("{\"name\":\"x\"}]}"));
    }

    [Fact]
    public void UploadAttachment_ThenDownloadByFileMask()
    {
        var sysId = NewIncident("With attachments");
        // A fresh folder under the temp path keeps each run's files apart.
        var folder = Path.Combine(Path.GetTempPath(), "sn-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "log.txt"), "log text");
        File.WriteAllText(Path.Combine(folder, "notes.md"), "notes");
        foreach (var file in new[] { "log.txt", "notes.md" })
        {
            sn.Run("Upload Attachment", Inputs("Target Table=Incident [incident]", "Target Record Sys ID=" + sysId, "File Path=" + Path.Combine(folder, file)));
        }

        // The attachment's content type comes from the .txt extension.
        Assert.Equal("text/plain", sn.Rows("sys_attachment", "file_name=log.txt").Single()["content_type"]);
        var destination = Path.Combine(folder, "out");
        Directory.CreateDirectory(destination);
        var download = (DownloadAttachmentActivity)sn.Run("Download Attachment",
            Inputs("Table Name=Incident [incident]", "Record Sys ID=" + sysId, "Destination Folder=" + destination, "File Mask=*.TXT")).Activity;
        // Exactly one attachment passed the mask.
        Assert.Equal(1, download.AttachmentCount);
        Assert.Equal("log text", File.ReadAllText(Path.Combine(destination, "log.txt")));
        Directory.Delete(folder, true);
    }

    [Fact]
    public async System.Threading.Tasks.Task MonitorRecords_ReturnsRecordsCreatedAfterItStarts()
    {
        // A task that has not yet started runs the monitor. It polls every second for new records
        // only, whose short description starts with "Monitored".
        var monitor = new System.Threading.Tasks.Task<ServiceNowActivityBase>(() => sn.Run("Monitor Records",
            Inputs("Table Name=Incident [incident]", "Monitor Interval=1", "Monitor New Records=true", "Monitor Updated Records=false"),
            new FilterCriteria("Short description", Relation.StartsWith, "Monitored")).Activity);
        monitor.Start();
        // The pause lets the monitor start before the matching record is created.
        await System.Threading.Tasks.Task.Delay(1500);
        NewIncident("Monitored one");
        // The monitor must finish within 20 seconds, or WhenAny returns the delay task instead.
        Assert.Same(monitor, await System.Threading.Tasks.Task.WhenAny(monitor, System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(20))));
        Assert.Equal(1, ((MonitorRecordActivity)await monitor).RecordCount);
    }

    [Fact]
    public void FilterOnUnknownField_IsRefusedBeforeAnyQuery()
    {
        // An unknown filter label is refused with InvalidActivityException before any query runs,
        // and the message names the label in quotes.
        var error = Assert.Throws<InvalidActivityException>(() => sn.Run("Get Records", Inputs("Table Name=Incident [incident]", "Record Limit=1000"),
            new FilterCriteria("Colour", Relation.EqualTo, "red")));
        Assert.Contains("'Colour'", error.Message);
    }
}
