/*
 * Runs the Amazon EC2 pack's activities against a local EC2 server that one Ec2Fixture starts and
 * shares with every test in Ec2JobTests. Fixture.Run turns "name=value" strings into an
 * ActivityRequest, opens an AmazonEC2Client aimed at the server's URL and invokes the activity's
 * non-public Execute(IExecuteContext) by reflection. That skips the public host path, which the
 * first test shows stops at the licence check. Results are read back through Out (published
 * values) and Items (one value per published item), or straight from the server's records. Because
 * the server is shared, state left by one test is visible to the others, so most checks look for
 * specific ids rather than totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Amazon.EC2;
using Amazon.Runtime;
using EC2.Server;
using Evmeto.IntegrationPack.Amazon.EC2.Activities;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Domain;
using Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands;
using Org.BouncyCastle.Security;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>The EC2 stand-in, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class Ec2Fixture : IDisposable
{
    /// <summary>
    /// Started when the fixture is built and disposed once with it; volumes, instances and
    /// snapshots made by one test stay on the server for the rest of the class.
    /// </summary>
    public readonly Ec2Server Server = new Ec2Server().Start();

    public void Dispose() => Server.Dispose();

    /// <summary>
    /// Takes the id of the first "image" record, so the server must hold at least one image before
    /// any launch.
    /// </summary>
    public string Image => Server.Records("image")[0].Attribute("id").Value;

    /// <summary>Runs what the named activity's Execute hands its context to, right after the licence check.</summary>
    public ActivityResponse Run(string activity, params string[] inputs) => Run(activity, inputs, null);

    /// <summary>
    /// The key is the text before the first '=' and the value is everything after it, so
    /// "Description=a=b" gives key "Description" and value "a=b". A repeated key makes ToDictionary
    /// throw.
    /// </summary>
    public ActivityResponse Run(string activity, string[] inputs, IFilterCriteria[] filters)
    {
        var response = new ActivityResponse();
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        // The activity is created with no connection settings; the only route to the server is the
        // client passed in the context below.
        var instance = Activator.CreateInstance(ActivityHost.Find(typeof(ActivityBase).Assembly, activity));
        // ServiceURL sends every SDK call to the local server. The client is disposed as soon as
        // Execute returns, so a context must not keep it.
        using (var client = new AmazonEC2Client(new BasicAWSCredentials("AKIDSTANDIN", "secret"), new AmazonEC2Config { ServiceURL = Server.Url }))
        {
            // Passing the parameter types selects the Execute overload that takes IExecuteContext.
            // If no such method exists this yields null and the next line fails with a
            // NullReferenceException.
            var execute = instance.GetType().GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IExecuteContext) }, null);
            // Throwing the inner exception lets tests assert on the activity's own exception type,
            // message and AmazonServiceException.ErrorCode instead of on the reflection wrapper.
            try { execute.Invoke(instance, new[] { new ExecuteContext(client, request, response) }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
        return response;
    }

    /// <summary>
    /// Last means that when a name is published more than once, the latest value wins. A name that
    /// was never published throws.
    /// </summary>
    public static object Out(ActivityResponse response, string name) => response.Published.Last(p => p.Key == name).Value;

    /// <summary>
    /// Reads the first pair with the given key in each item and turns it into text, so enum or
    /// numeric values such as a state can be compared with strings.
    /// </summary>
    public static List<string> Items(ActivityResponse response, string name) =>
        response.Items.Select(i => Convert.ToString(i.First(p => p.Key == name).Value)).ToList();

    /// <summary>
    /// Joins the launched ids with commas. With the default count of 1 the result is a single id
    /// that can be passed directly as an Instance ID input.
    /// </summary>
    public string Launch(int count = 1) => string.Join(",", Items(Run("Launch Instances", $"AMI ID={Image}", $"Number of Instances={count}", "Instance Type=t2.micro"), "Instance ID"));
}

public class Ec2JobTests : IClassFixture<Ec2Fixture>
{
    private readonly Ec2Fixture ec2;

    public Ec2JobTests(Ec2Fixture ec2) { this.ec2 = ec2; }

    [Fact]
    public void Host_ListsDesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        // Sets the endpoint for the whole process, so clients the pack builds for itself from
        // these settings during Design can reach the local server. The variable stays set after
        // the test ends.
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_EC2", ec2.Server.Url);
        var settings = new Dictionary<string, string> { ["Access Key ID"] = "AKIDSTANDIN", ["Secret Access Key"] = "secret", ["Region"] = "US East (N. Virginia)" };
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        // The assembly must expose exactly 20 activities, so adding or removing one means changing
        // this number.
        Assert.Equal(20, activities.Count);
        foreach (var activity in activities)
        {
            Assert.NotEmpty(ActivityHost.Design(activity, settings, null).Inputs);
            // With empty inputs, every activity run through the host must fail inside the licence
            // validator. That is why the other tests call Execute with a ready-made context.
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
        var zones = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Create Volume"), settings, null).Inputs.First(i => i.Name == "Zone");
        // Zone options come from the server and must be exactly these three zones, in this order.
        Assert.Equal(new[] { "us-east-1a", "us-east-1b", "us-east-1c" }, zones.Options);
    }

    [Fact]
    public void LaunchInstances_OffersTheShutdownBehaviorsEc2Accepts()
    {
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_EC2", ec2.Server.Url);
        var settings = new Dictionary<string, string> { ["Access Key ID"] = "AKIDSTANDIN", ["Secret Access Key"] = "secret", ["Region"] = "US East (N. Virginia)" };
        var behavior = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Launch Instances"), settings, null).Inputs.First(i => i.Name == "Shutdown Behavior");
        Assert.Equal(new[] { "stop", "terminate" }, behavior.Options);
    }

    [Fact]
    public void Instances_LaunchStopStartRebootTerminate()
    {
        // Launches two instances in one call. The response carries one item per instance plus the
        // published Instance Count.
        var launched = ec2.Run("Launch Instances", $"AMI ID={ec2.Image}", "Number of Instances=2", "Instance Type=t2.micro", "Zone=us-east-1b");
        Assert.Equal(2, Ec2Fixture.Out(launched, "Instance Count"));
        Assert.Equal("pending", Ec2Fixture.Items(launched, "State")[0]);
        var ids = Ec2Fixture.Items(launched, "Instance ID");

        var stopped = ec2.Run("Stop Instance", $"Instance ID={ids[0]}");
        Assert.Equal(new[] { "stopped" }, Ec2Fixture.Items(stopped, "Current State"));
        // Launch reported "pending", but Stop reports "running" as the previous state, so by this
        // call the server must already treat the instance as running.
        Assert.Equal(new[] { "running" }, Ec2Fixture.Items(stopped, "Previous State"));
        Assert.Equal(new[] { "running" }, Ec2Fixture.Items(ec2.Run("Start Instance", $"Instance ID={ids[0]}"), "Current State"));
        Assert.NotNull(Ec2Fixture.Out(ec2.Run("Reboot Instance", $"Instance ID={ids[1]}"), "Request ID"));
        // A comma-separated Instance ID terminates both instances and returns one Current State
        // item for each.
        Assert.Equal(new[] { "terminated", "terminated" }, Ec2Fixture.Items(ec2.Run("Terminate Instance", $"Instance ID={string.Join(",", ids)}"), "Current State"));

        // Once terminated, an instance cannot be started again. The server's refusal text must
        // contain "not in a state".
        var error = Assert.ThrowsAny<Exception>(() => ec2.Run("Start Instance", $"Instance ID={ids[0]}"));
        Assert.Contains("not in a state", error.Message);
    }

    [Fact]
    public void Storage_VolumeCreatedAttachedSnapshottedCopiedDetachedDeleted()
    {
        var instance = ec2.Launch();
        // The volume is created in us-east-1c while the instance is launched without a Zone input,
        // so the attach step does not depend on the zone.
        var volume = ec2.Run("Create Volume", "Zone=us-east-1c", "Capacity (GiB)=8", "Volume Type=gp2");
        var id = (string)Ec2Fixture.Out(volume, "Volume ID");
        Assert.Equal(8, Ec2Fixture.Out(volume, "Capacity (GiB)"));
        Assert.Equal("available", Ec2Fixture.Out(volume, "State").ToString());

        var attached = ec2.Run("Attach Volume", $"Volume ID={id}", $"Instance ID={instance}", "Device Name=/dev/sdf");
        Assert.Equal("attached", Ec2Fixture.Out(attached, "Status").ToString());
        // Deleting an attached volume must fail with ErrorCode VolumeInUse. The cast also requires
        // the exception to be an AmazonServiceException.
        Assert.Equal("VolumeInUse", ((AmazonServiceException)Assert.ThrowsAny<Exception>(() => ec2.Run("Delete Volume", $"Volume ID={id}"))).ErrorCode);

        var snapshot = (string)Ec2Fixture.Out(ec2.Run("Create Snapshot", $"Volume ID={id}", "Description=nightly"), "Snapshot ID");
        var copy = (string)Ec2Fixture.Out(ec2.Run("Copy Snapshot", $"Source Snapshot ID={snapshot}", "Source Region=us-east-1", "Description=copy"), "Copy Snapshot ID");
        Assert.NotEqual(snapshot, copy);
        ec2.Run("Delete Snapshot", $"Snapshot ID={snapshot}");
        // Compares the whole snapshot list, so it passes only while no other test leaves a
        // snapshot on the shared server. The copy must survive deletion of its source.
        Assert.Equal(new[] { copy }, ec2.Server.Records("snapshot").Select(s => s.Attribute("id").Value));

        Assert.Equal("detached", Ec2Fixture.Out(ec2.Run("Detach Volume", $"Volume ID={id}", $"Instance ID={instance}"), "Status").ToString());
        // Deletion succeeds only after the detach above; the record then disappears from the
        // server.
        ec2.Run("Delete Volume", $"Volume ID={id}");
        Assert.DoesNotContain(ec2.Server.Records("volume"), v => v.Attribute("id").Value == id);
    }

    [Fact]
    public void DeleteObject_DeletesTheChosenVolume()
    {
        var id = (string)Ec2Fixture.Out(ec2.Run("Create Volume", "Zone=us-east-1a", "Capacity (GiB)=1", "Volume Type=gp2"), "Volume ID");
        // Delete Object picks the volume deletion through Object Type=Volumes and takes the Volume
        // ID input from the same request.
        ec2.Run("Delete Object", "Object Type=Volumes", $"Volume ID={id}");
        Assert.DoesNotContain(ec2.Server.Records("volume"), v => v.Attribute("id").Value == id);
    }

    [Fact]
    public void Images_CreatedCopiedDeregistered()
    {
        var image = (string)Ec2Fixture.Out(ec2.Run("Create Image", $"Instance ID={ec2.Launch()}", "AMI Name=web", "Description=web tier"), "AMI ID");
        var copy = (string)Ec2Fixture.Out(ec2.Run("Copy AMI", $"Source Image ID={image}", "Source Region=us-east-1", "Name=web-copy"), "AMI ID");
        // The activity name is passed with its trailing period, exactly as the test finds it.
        ec2.Run("Deregister Image.", $"AMI ID={image}");
        var left = ec2.Run("Get Objects", new[] { "Object Type=AMIs" }, null);
        Assert.Contains(copy, Ec2Fixture.Items(left, "AMI ID"));
        Assert.DoesNotContain(image, Ec2Fixture.Items(left, "AMI ID"));
        // Deregistering the same image a second time must fail with ErrorCode
        // InvalidImageID.NotFound.
        Assert.Equal("InvalidImageID.NotFound", ((AmazonServiceException)Assert.ThrowsAny<Exception>(() => ec2.Run("Deregister Image.", $"AMI ID={image}"))).ErrorCode);
    }

    [Fact]
    public void NetworkInterface_CreatedByAction_AttachedAndDetached()
    {
        var instance = ec2.Launch();
        // Run EC2 Action selects its command from Category and Action. Single requires the create
        // call to publish exactly one interface item.
        var created = ec2.Run("Run EC2 Action", "Category=Network Interfaces", "Action=Create Network Interface", "Subnet ID=subnet-1", "Description=backend");
        var eni = Ec2Fixture.Items(created, "Network Interface ID").Single();
        var attachment = (string)Ec2Fixture.Out(ec2.Run("Attach Network Interface", $"Network Interface ID={eni}", $"Instance ID={instance}", "Device Index=1"), "Attachment ID");
        Assert.StartsWith("eni-attach-", attachment);

        ec2.Run("Detach Network Interface", $"Network Interface ID={eni}", $"Instance ID={instance}", "Force=false");
        // Matches the "status" element by local name, so the check works whatever XML namespace
        // the server record uses.
        Assert.Equal("available", ec2.Server.Records("networkInterface").Single(n => n.Attribute("id").Value == eni).Elements().Single(e => e.Name.LocalName == "status").Value);
        // A second detach of an interface that is no longer attached must fail. This call also
        // leaves out the Force input.
        Assert.ThrowsAny<Exception>(() => ec2.Run("Detach Network Interface", $"Network Interface ID={eni}", $"Instance ID={instance}"));
    }

    [Fact]
    public void GetObjects_VolumesFilteredByState_AndTagsAddedByAction()
    {
        var busy = (string)Ec2Fixture.Out(ec2.Run("Create Volume", "Zone=us-east-1a", "Capacity (GiB)=4", "Volume Type=gp2"), "Volume ID");
        var free = (string)Ec2Fixture.Out(ec2.Run("Create Volume", "Zone=us-east-1a", "Capacity (GiB)=2", "Volume Type=gp2"), "Volume ID");
        ec2.Run("Attach Volume", $"Volume ID={busy}", $"Instance ID={ec2.Launch()}", "Device Name=/dev/sdg");
        // Only the free volume gets the team tag, so the tag filter below separates it from the
        // attached one.
        ec2.Run("Run EC2 Action", "Category=Tags", "Action=Create Tag", $"Resource ID={free}", "Tag Key=team", "Tag Value=ops");

        // The State filter must keep the attached volume and drop the unattached one.
        var inUse = ec2.Run("Get Objects", new[] { "Object Type=Volumes" }, new IFilterCriteria[] { new FilterCriteria("State", Relation.EqualTo, "in-use") });
        Assert.Contains(busy, Ec2Fixture.Items(inUse, "Volume ID"));
        Assert.DoesNotContain(free, Ec2Fixture.Items(inUse, "Volume ID"));
        var tagged = ec2.Run("Get Objects", new[] { "Object Type=Volumes" }, new IFilterCriteria[] { new FilterCriteria("Tag Key", Relation.EqualTo, "team") });
        Assert.Equal(new[] { free }, Ec2Fixture.Items(tagged, "Volume ID"));
        // Volume Count counts only the filtered result: 1, even though the shared server holds
        // other volumes from earlier tests.
        Assert.Equal(1, Ec2Fixture.Out(tagged, "Volume Count"));
    }

    [Fact]
    public void RunAction_DeleteRouteTable_DesignsTheTableCommand()
    {
        var settings = new Dictionary<string, string> { ["Access Key ID"] = "AKIDSTANDIN", ["Secret Access Key"] = "secret", ["Region"] = "US East (N. Virginia)" };
        // Design receives Category and Action as inputs, and the inputs it offers come from the
        // command those two values select.
        var inputs = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Run EC2 Action"), settings,
            new Dictionary<string, string> { ["Category"] = "Route Tables", ["Action"] = "Delete Route Table" }).Inputs.Select(i => i.Name).ToList();
        Assert.Contains("Route Table ID", inputs);
        // Delete Route Table asks for the table's id but must not offer Destination.
        Assert.DoesNotContain("Destination", inputs);
    }

    [Theory]
    [InlineData("Add Security Group")]
    [InlineData("Remove Security Group")]
    public void RunAction_InstanceSecurityGroup_DesignsTheInstanceCommand(string action)
    {
        var settings = new Dictionary<string, string> { ["Access Key ID"] = "AKIDSTANDIN", ["Secret Access Key"] = "secret", ["Region"] = "US East (N. Virginia)" };
        var inputs = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Run EC2 Action"), settings,
            new Dictionary<string, string> { ["Category"] = "Instances", ["Action"] = action }).Inputs.Select(i => i.Name).ToList();
        Assert.Contains("Instance ID", inputs);
        // Both security-group actions under Instances must ask for Instance ID and must not offer
        // Network Interface ID.
        Assert.DoesNotContain("Network Interface ID", inputs);
    }

    [Fact]
    public void GetObjects_NetworkInterfacesFilteredByAttachTime()
    {
        var created = ec2.Run("Run EC2 Action", "Category=Network Interfaces", "Action=Create Network Interface", "Subnet ID=subnet-1");
        var eni = Ec2Fixture.Items(created, "Network Interface ID").Single();
        ec2.Run("Attach Network Interface", $"Network Interface ID={eni}", $"Instance ID={ec2.Launch()}", "Device Index=1");
        var stored = ec2.Server.Records("networkInterface").Single(n => n.Attribute("id").Value == eni).Descendants().Single(e => e.Name.LocalName == "attachTime").Value;
        // If the stored text carries a UTC designator, Parse returns the time in local time. It is
        // then written to the millisecond, and the Attach Time filter must match that local text
        // exactly.
        var local = DateTime.Parse(stored, System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);

        var found = ec2.Run("Get Objects", new[] { "Object Type=Network Interfaces" }, new IFilterCriteria[] { new FilterCriteria("Attach Time", Relation.EqualTo, local) });
        // Exactly one interface, the one just attached, may match that time.
        Assert.Equal(new[] { eni }, Ec2Fixture.Items(found, "Network Interface ID"));
    }

    [Fact]
    public void GetPasswordData_DecryptsWithThePemKeyFile()
    {
        // A fresh 1024-bit key is created for each run, so no key is stored with the tests.
        using (var rsa = new RSACryptoServiceProvider(1024))
        {
            var file = Path.GetTempFileName();
            // BouncyCastle writes the private half of the pair to the temp file as a PEM key, the
            // file format DecryptEncryptedData reads.
            using (var writer = new StreamWriter(file))
                new Org.BouncyCastle.OpenSsl.PemWriter(writer).WriteObject(DotNetUtilities.GetRsaKeyPair(rsa).Private);
            // Passing false selects PKCS#1 v1.5 padding rather than OAEP. The text is
            // Base64-encoded before it is handed to DecryptEncryptedData.
            var encrypted = Convert.ToBase64String(rsa.Encrypt(Encoding.ASCII.GetBytes("Pa55word!"), false));
            Assert.Equal("Pa55word!", new GetPasswordDataCommand().DecryptEncryptedData(file, encrypted));
            File.Delete(file);
        }
    }
}
