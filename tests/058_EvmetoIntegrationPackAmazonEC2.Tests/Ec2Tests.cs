using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Amazon.EC2;
using Amazon.Runtime;
using EC2.Server;
using Evmeto.IntegrationPack.Amazon.EC2.Activities;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>The EC2 stand-in, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class Ec2Fixture : IDisposable
{
    public readonly Ec2Server Server = new Ec2Server().Start();

    public void Dispose() => Server.Dispose();

    public string Image => Server.Records("image")[0].Attribute("id").Value;

    /// <summary>Runs what the named activity's Execute hands its context to, right after the licence check.</summary>
    public ActivityResponse Run(string activity, params string[] inputs)
    {
        var response = new ActivityResponse();
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)));
        var instance = Activator.CreateInstance(ActivityHost.Find(typeof(ActivityBase).Assembly, activity));
        using (var client = new AmazonEC2Client(new BasicAWSCredentials("AKIDSTANDIN", "secret"), new AmazonEC2Config { ServiceURL = Server.Url }))
        {
            var execute = instance.GetType().GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IExecuteContext) }, null);
            try { execute.Invoke(instance, new[] { new ExecuteContext(client, request, response) }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
        return response;
    }

    public static object Out(ActivityResponse response, string name) => response.Published.Last(p => p.Key == name).Value;

    public static List<string> Items(ActivityResponse response, string name) =>
        response.Items.Select(i => Convert.ToString(i.First(p => p.Key == name).Value)).ToList();

    public string Launch(int count = 1) => string.Join(",", Items(Run("Launch Instances", $"AMI ID={Image}", $"Number of Instances={count}", "Instance Type=t2.micro"), "Instance ID"));
}

public class Ec2JobTests : IClassFixture<Ec2Fixture>
{
    private readonly Ec2Fixture ec2;

    public Ec2JobTests(Ec2Fixture ec2) { this.ec2 = ec2; }

    [Fact]
    public void Host_ListsDesignsEveryActivity_AndRunEndsInLicenceRefusal()
    {
        Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_EC2", ec2.Server.Url);
        var settings = new Dictionary<string, string> { ["Access Key ID"] = "AKIDSTANDIN", ["Secret Access Key"] = "secret", ["Region"] = "US East (N. Virginia)" };
        var activities = ActivityHost.Activities(typeof(ActivityBase).Assembly).ToList();
        Assert.Equal(19, activities.Count);
        foreach (var activity in activities)
        {
            Assert.NotEmpty(ActivityHost.Design(activity, settings, null).Inputs);
            var error = Assert.ThrowsAny<Exception>(() => ActivityHost.Run(activity, settings, new Dictionary<string, string>(), null));
            Assert.Contains("Evmeto.Management.LicenseValidator", error.StackTrace);
        }
        var zones = ActivityHost.Design(ActivityHost.Find(typeof(ActivityBase).Assembly, "Create Volume"), settings, null).Inputs.First(i => i.Name == "Zone");
        Assert.Equal(new[] { "us-east-1a", "us-east-1b", "us-east-1c" }, zones.Options);
    }

    [Fact]
    public void Instances_LaunchStopStartRebootTerminate()
    {
        var launched = ec2.Run("Launch Instances", $"AMI ID={ec2.Image}", "Number of Instances=2", "Instance Type=t2.micro", "Zone=us-east-1b");
        Assert.Equal(2, Ec2Fixture.Out(launched, "Instance Count"));
        Assert.Equal("pending", Ec2Fixture.Items(launched, "State")[0]);
        var ids = Ec2Fixture.Items(launched, "Instance ID");

        var stopped = ec2.Run("Stop Instance", $"Instance ID={ids[0]}");
        Assert.Equal(new[] { "stopped" }, Ec2Fixture.Items(stopped, "Current State"));
        Assert.Equal(new[] { "running" }, Ec2Fixture.Items(stopped, "Previous State"));
        Assert.Equal(new[] { "running" }, Ec2Fixture.Items(ec2.Run("Start Instance", $"Instance ID={ids[0]}"), "Current State"));
        Assert.NotNull(Ec2Fixture.Out(ec2.Run("Reboot Instance", $"Instance ID={ids[1]}"), "Request ID"));
        Assert.Equal(new[] { "terminated", "terminated" }, Ec2Fixture.Items(ec2.Run("Terminate Instance", $"Instance ID={string.Join(",", ids)}"), "Current State"));

        var error = Assert.ThrowsAny<Exception>(() => ec2.Run("Start Instance", $"Instance ID={ids[0]}"));
        Assert.Contains("not in a state", error.Message);
    }
}
