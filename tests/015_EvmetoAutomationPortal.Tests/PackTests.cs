using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evmeto.AutomationPortal;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using Orchestrator.Host;
using Xunit;

/// <summary>Pack 015's activities behind the licence check, against the portal stand-in.</summary>
public class PackTests : IClassFixture<PortalFixture>
{
    private readonly PortalFixture portal;

    public PackTests(PortalFixture portal) { this.portal = portal; }

    private int NewRequest(string model = "Standard")
    {
        // Folder=(none) picks an offering outside any folder. Model is required there, so it is
        // always passed.
        var response = portal.Run(new CreateRequestActivity(), new[] { "Service=IT Services", "Folder=(none)", "Offering=New Laptop", "Model=" + model });
        return (int)PortalFixture.Value(response.Items.Single(), "Request ID");
    }

    [Fact]
    public void Host_DesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        // The pack has fifteen activities, and adding or removing one changes this count.
        Assert.Equal(15, activities.Count);
        foreach (var activity in activities)
        {
            // Designing with no earlier values must succeed for every activity.
            ActivityHost.Design(activity, portal.Settings(), null);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, portal.Settings(), new Dictionary<string, string>(), null));
            // The exception type is not fixed. Reaching the licence validator is shown by its name
            // in the stack trace.
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
    }

    [Fact]
    public void CreateRequest_Redesign_OffersTheOfferingFields()
    {
        // Once Service, Folder and Offering are chosen, the redesign adds the offering's own
        // fields as inputs and the request outputs.
        var designer = ActivityHost.Design(typeof(CreateRequestActivity), portal.Settings(),
            new Dictionary<string, string> { ["Service"] = "IT Services", ["Folder"] = "(none)", ["Offering"] = "New Laptop" });
        var model = designer.Inputs.Single(i => i.Name == "Model");
        Assert.Equal(new[] { "Standard", "Developer" }, model.Options);
        Assert.True(designer.Inputs.Single(i => i.Name == "Admin Password").Password);
        Assert.Contains(designer.Outputs, o => o.Name == "Request State");
    }

    [Fact]
    public void CreateRequest_SendsTheFieldValues_AndRequiredFieldsMustBeGiven()
    {
        var response = portal.Run(new CreateRequestActivity(), new[] { "Service=IT Services", "Folder=(none)", "Offering=New Laptop", "Model=Developer", "Needed By=2026-12-24" });
        var item = response.Items.Single();
        Assert.Equal("Pending Approval", PortalFixture.Value(item, "Request State"));
        var stored = portal.Server.Get("requests", (int)PortalFixture.Value(item, "Request ID"));
        // Stored data is keyed by field id, and 201 is the field the Model value is stored under.
        Assert.Equal("Developer", stored["data"].Single(d => (int)d["id"] == 201)["value"].ToString());

        // An offering inside a folder is found by naming the folder. This one comes back already
        // approved.
        var folder = portal.Run(new CreateRequestActivity(), new[] { "Service=IT Services", "Folder=Accounts", "Offering=Reset Password", "Account=ada" });
        Assert.Equal("Approved", PortalFixture.Value(folder.Items.Single(), "Request State"));

        // Without Model the required-field check throws. Reset Password does not sit under (none),
        // so the offering lookup fails.
        Assert.Throws<MissingRequiredFieldException>(() => portal.Run(new CreateRequestActivity(), new[] { "Service=IT Services", "Folder=(none)", "Offering=New Laptop" }));
        Assert.Throws<AutomationOfferingNotFoundException>(() => portal.Run(new CreateRequestActivity(), new[] { "Service=IT Services", "Folder=(none)", "Offering=Reset Password" }));
    }

    [Fact]
    public void GetRequest_ByIdAndByFilters()
    {
        var byId = portal.Run(new GetRequestActivity(), new[] { "Search By=Request ID", "Request ID=30" });
        Assert.Equal("IT Services", PortalFixture.Value(byId.Items.Single(), "Service Name"));

        var id = NewRequest();
        // Descending by id with a limit of 1 returns the newest match, which is the request just
        // created. Request Count counts what was published after the limit.
        var byFilter = portal.Run(new GetRequestActivity(), new[] { "Search By=Filters", "Order By=Request ID", "Descending Order=true", "Limit=1" },
            new FilterCriteria("Request State", Relation.EqualTo, "Pending Approval"), new FilterCriteria("Offering ID", Relation.EqualTo, "20"));
        Assert.Equal(id, PortalFixture.Value(byFilter.Items.Single(), "Request ID"));
        Assert.Contains(new KeyValuePair<string, object>("Request Count", 1), byFilter.Published);
    }

    [Fact]
    public void RequestFilters_SendDatesAsUtcTimes_AndRefuseRelationsThePortalLacks()
    {
        // Dates are given in round-trip form with a trailing Z. An hour past now matches nothing,
        // and the count is still published, as 0.
        var later = portal.Run(new GetRequestActivity(), new[] { "Search By=Filters" }, new FilterCriteria("Created", Relation.After, DateTime.UtcNow.AddHours(1).ToString("o")));
        Assert.Contains(new KeyValuePair<string, object>("Request Count", 0), later.Published);
        // The id filter narrows the match to request 30 alone.
        var earlier = portal.Run(new GetRequestActivity(), new[] { "Search By=Filters" }, new FilterCriteria("Created", Relation.After, DateTime.UtcNow.AddHours(-1).ToString("o")), new FilterCriteria("Request ID", Relation.EqualTo, "30"));
        Assert.Single(earlier.Items);
        // A relation the portal has no equivalent for is refused as InvalidActivityException.
        Assert.Throws<InvalidActivityException>(() => portal.Run(new GetRequestActivity(), new[] { "Search By=Filters" }, new FilterCriteria("Message", Relation.Matches, "^Order")));
    }

    [Fact]
    public void GetRequestData_PublishesEachField_SecureValuesOnlyWhenAsked()
    {
        var plain = portal.Run(new GetRequestDataActivity(), new[] { "Request ID=30" });
        Assert.Contains(new KeyValuePair<string, object>("Model", "Developer"), plain.Published);
        // The secure field is published even without Include Secure Data, only with a null value,
        // so the published names stay the same either way.
        Assert.Contains(new KeyValuePair<string, object>("Admin Password", null), plain.Published);

        var secure = portal.Run(new GetRequestDataActivity(), new[] { "Request ID=30", "Include Secure Data=true" });
        Assert.Contains(new KeyValuePair<string, object>("Admin Password", "s3cret"), secure.Published);
    }

    [Fact]
    public void ApproveRequest_ApprovesOnce_ThenThePortalRefuses()
    {
        var id = NewRequest();
        var response = portal.Run(new ApproveRequestActivity(), new[] { "Request ID=" + id });
        Assert.Equal("Approved", PortalFixture.Value(response.Items.Single(), "Request State"));
        // A second approval is refused by the portal, and its message reaches the caller
        // unchanged.
        var error = Assert.Throws<AutomationPortalCoreException>(() => portal.Run(new ApproveRequestActivity(), new[] { "Request ID=" + id }));
        Assert.Equal($"Request #{id} is not pending approval.", error.Message);
    }

    [Fact]
    public void RejectRequest_NeedsAReasonWhereThePortalAsksForOne()
    {
        var id = NewRequest();
        // Requests made by NewRequest need a reason to be rejected, and leaving it out throws.
        Assert.Throws<InvalidOperationException>(() => portal.Run(new RejectRequestActivity(), new[] { "Request ID=" + id }));
        var response = portal.Run(new RejectRequestActivity(), new[] { "Request ID=" + id, "Reason=Over budget" });
        Assert.Equal("Rejected", PortalFixture.Value(response.Items.Single(), "Request State"));
        Assert.Equal("Over budget", PortalFixture.Value(response.Items.Single(), "State Reason"));
    }

    [Fact]
    public void UpdateRequest_SetsStateAndMessage_RejectedNeedsAReason_UnknownStateRefused()
    {
        var id = NewRequest();
        var response = portal.Run(new UpdateRequestActivity(), new[] { "Request ID=" + id, "Request State=In Progress", "Message=Ordering" });
        Assert.Equal("In Progress", PortalFixture.Value(response.Items.Single(), "Request State"));
        Assert.Equal("Ordering", portal.Server.Get("requests", id)["message"].ToString());

        // Rejected through an update needs a reason too, and a state name outside the known list
        // is refused.
        Assert.Throws<InvalidActivityException>(() => portal.Run(new UpdateRequestActivity(), new[] { "Request ID=" + id, "Request State=Rejected" }));
        Assert.Throws<InvalidActivityException>(() => portal.Run(new UpdateRequestActivity(), new[] { "Request ID=" + id, "Request State=Shelved" }));
    }

    [Fact]
    public void DeleteRequest_ThenTheRequestIsNotFound()
    {
        var id = NewRequest();
        var delete = new DeleteRequestActivity();
        portal.Run(delete, new[] { "Request ID=" + id });
        // The activity keeps the id it deleted after the run.
        Assert.Equal(id, delete.RequestId);
        Assert.Throws<AutomationResourceNotFoundException>(() => portal.Run(new GetRequestActivity(), new[] { "Search By=Request ID", "Request ID=" + id }));
    }

    [Fact]
    public void RequestHistory_IsAddedAndListed()
    {
        var id = NewRequest();
        var added = portal.Run(new CreateRequestHistoryActivity(), new[] { "Request ID=" + id, "Action=Laptop ordered" });
        Assert.Equal("Laptop ordered", PortalFixture.Value(added.Items.Single(), "Action"));
        // An empty Action is refused.
        Assert.Throws<InvalidActivityException>(() => portal.Run(new CreateRequestHistoryActivity(), new[] { "Request ID=" + id, "Action=" }));

        // History ID descending with limit 1 gives the latest entry, and Request History Count
        // counts after the limit.
        var listed = portal.Run(new GetRequestHistoryActivity(), new[] { "Request ID=" + id, "Order By=History ID", "Descending Order=true", "Limit=1" });
        Assert.Equal("Laptop ordered", PortalFixture.Value(listed.Items.Single(), "Action"));
        Assert.Contains(new KeyValuePair<string, object>("Request History Count", 1), listed.Published);
    }

    [Fact]
    public void Attachments_AreListedDownloadedAndDeleted()
    {
        var listed = portal.Run(new GetRequestAttachmentActivity(), new[] { "Request ID=30" });
        Assert.Equal("quote.txt", PortalFixture.Value(listed.Items.Single(), "Name"));

        // A new folder name per run. The download creates it and the test deletes it afterwards.
        var folder = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));
        var id = portal.Server.Add("attachments", new JObject { ["requestId"] = 30, ["name"] = "invoice", ["contentType"] = "application/pdf", ["content"] = Convert.ToBase64String(new byte[] { 37, 80, 68, 70 }) });
        var download = new DownloadAttachmentActivity();
        portal.Run(download, new[] { "Attachment ID=" + id, "Destination Folder=" + folder });
        // The file name is the attachment name plus an extension taken from its content type.
        Assert.Equal(Path.Combine(folder, "invoice.pdf"), download.Filepath);
        Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(download.Filepath));

        portal.Run(new DeleteAttachmentActivity(), new[] { "Attachment ID=" + id });
        // After deletion, a download of the same id ends in the not-found exception.
        Assert.Throws<AutomationResourceNotFoundException>(() => portal.Run(new DownloadAttachmentActivity(), new[] { "Attachment ID=" + id, "Destination Folder=" + folder }));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void DownloadAttachment_KeepsANameThatLeavesTheFolderOut()
    {
        // A name that climbs out of the destination folder must fail with IOException and write
        // nothing in the parent folder.
        var id = portal.Server.Add("attachments", new JObject { ["requestId"] = 30, ["name"] = "../escape.txt", ["contentType"] = "text/plain", ["content"] = "eA==" });
        var folder = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));
        Assert.Throws<IOException>(() => portal.Run(new DownloadAttachmentActivity(), new[] { "Attachment ID=" + id, "Destination Folder=" + folder }));
        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "escape.txt")));
        // The folder exists by now even though the download failed, so it is created before the
        // name is checked.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void GetOffering_ByIdWithFields_AndByFilters()
    {
        var byId = portal.Run(new GetOfferingActivity(), new[] { "Search By=Offering ID", "Offering ID=20" });
        Assert.Equal("New Laptop", PortalFixture.Value(byId.Items.Single(), "Name"));

        var byFilter = portal.Run(new GetOfferingActivity(), new[] { "Search By=Filters", "Order By=Name" }, new FilterCriteria("Service Name", Relation.StartsWith, "IT"));
        // Order By Name sorts the two offerings whose service starts with IT by name.
        Assert.Equal(new object[] { "New Laptop", "Reset Password" }, byFilter.Items.Select(i => PortalFixture.Value(i, "Name")));
        Assert.Contains(new KeyValuePair<string, object>("Offering Count", 2), byFilter.Published);
    }

    [Fact]
    public void GetService_ByIdByNameAndByFilters()
    {
        Assert.Equal("IT Services", PortalFixture.Value(portal.Run(new GetServiceActivity(), new[] { "Search By=Service ID", "Service ID=1" }).Items.Single(), "Name"));
        Assert.Equal(1, PortalFixture.Value(portal.Run(new GetServiceActivity(), new[] { "Search By=Service Name", "Service Name=IT Services" }).Items.Single(), "Service ID"));
        Assert.Throws<AutomationServiceNotFoundException>(() => portal.Run(new GetServiceActivity(), new[] { "Search By=Service Name", "Service Name=Facilities" }));
        // With no inactive service the count is still published, as 0.
        var none = portal.Run(new GetServiceActivity(), new[] { "Search By=Filters" }, new FilterCriteria("Active", Relation.EqualTo, "false"));
        Assert.Contains(new KeyValuePair<string, object>("Service Count", 0), none.Published);
    }

    [Fact]
    public void MonitorRequest_PublishesARequestCreatedWhileItWaits_AndChecksItsOptions()
    {
        // An interval of 10 is outside the accepted range. Turning off both new and updated
        // monitoring leaves nothing to watch.
        Assert.Throws<ArgumentOutOfRangeException>(() => portal.Run(new MonitorRequestActivity { MonitorInterval = 10 }, new string[0]));
        Assert.Throws<InvalidOperationException>(() => portal.Run(new MonitorRequestActivity { MonitorNewRequests = false, MonitorUpdatedRequests = false }, new string[0]));

        // The request is created two seconds later on another thread, while the monitor is already
        // waiting.
        var created = Task.Run(() => { System.Threading.Thread.Sleep(2000); return NewRequest("Developer"); });
        var monitor = new MonitorRequestActivity { MonitorUpdatedRequests = false };
        var response = portal.Run(monitor, new string[0], new FilterCriteria("Offering ID", Relation.EqualTo, "20"));
        // Result waits for the creation to finish. The monitor returns after the one matching new
        // request.
        Assert.Equal(created.Result, PortalFixture.Value(response.Items.Single(), "Request ID"));
        Assert.Equal(1, monitor.RequestCount);
    }
}
