using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using ServiceNowConfig = Evmeto.IntegrationLibrary.ServiceNow.Service.ServiceNowConfig;
using Evmeto.IntegrationPack.ServiceNow.Rest.Activities;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.ServiceNow.Commands;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using ServiceNow.Stub;
using Xunit;

/// <summary>
/// The ServiceNow stand-in with its seed, on a free 127.0.0.1 port, and the ways pack 037 and module 041 reach it
/// behind their licence checks.
/// </summary>
public class ServiceNowFixture : IDisposable
{
    public readonly ServiceNowServer Server = new ServiceNowServer();
    public readonly Dictionary<string, string> Settings;

    public ServiceNowFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Server.Store.Seed(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
        Server.Start(port);
        Settings = new Dictionary<string, string> { ["ServiceNow URL"] = Server.Url, ["User Name"] = "admin", ["Password"] = "secret" };
        // The schema cache is kept per host name; start from the stand-in's own tables.
        var cache = Config().WorkingDirectory.Replace('\\', '/');
        if (Directory.Exists(cache)) Directory.Delete(cache, true);
    }

    public void Dispose() => Server.Stop();

    public ServiceNowConfig Config() => new ServiceNowConfig { ServiceNowUrl = Server.Url, UserName = "admin", Password = "secret" };

    public Hashtable Connection(string licenseKey = null) => new Hashtable
    {
        ["ServiceNowUrl"] = Server.Url, ["UserName"] = "admin", ["Password"] = "secret", ["LicenseKey"] = licenseKey
    };

    /// <summary>A module cmdlet with its connection, for the client it builds (RestClient).</summary>
    public T Cmdlet<T>() where T : ServiceNowCommandBase, new() => new T { Connection = Connection() };

    /// <summary>
    /// Runs a pack activity as the Orchestrator host does: its run ends in the licence refusal, and then what
    /// ServiceNowActivityBase.Execute does after the check runs with the activity's own inputs.
    /// </summary>
    public (ActivityResponse Response, ServiceNowActivityBase Activity) Run(string name, Dictionary<string, string> inputs, params IFilterCriteria[] filters)
    {
        var type = ActivityHost.Find(typeof(ServiceNowActivityBase).Assembly, name);
        var activity = (ServiceNowActivityBase)ActivityHost.Create(type, Settings);
        ActivityHost.Fill(activity, inputs);
        var request = new ActivityRequest(inputs, filters);
        var response = new ActivityResponse(request.Filters);
        var refusal = Assert.ThrowsAny<Exception>(() => activity.Execute(request, response));
        Assert.Contains("Evmeto.Management.LicenseValidator", refusal.StackTrace);
        activity.Validate(new ValidateContext(request.Inputs));
        var context = new ExecuteContext(request, response, activity.RestClient, activity.Configuration.ServiceConfig);
        try
        {
            type.GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ExecuteContext) }, null)
                .Invoke(activity, new object[] { context });
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }

        return (response, activity);
    }

    public static Dictionary<string, string> Inputs(params string[] pairs) =>
        pairs.ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));

    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    public List<Dictionary<string, string>> Rows(string table, string query = "") => Server.Store.Query(table, query);
}

[CollectionDefinition("ServiceNow")]
public class ServiceNowCollection : ICollectionFixture<ServiceNowFixture>
{
}
