using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using AutomationPortal.Stub;
using Evmeto.AutomationPortal;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;

/// <summary>
/// The portal stand-in with seed.json loaded, and the contexts ActivityBase builds right after its licence check.
/// </summary>
public sealed class PortalFixture : IDisposable
{
    public readonly PortalServer Server = new PortalServer();
    public readonly string Url;

    public PortalFixture()
    {
        // Port 0 asks the OS for a free port. The listener is stopped so the server can bind that
        // port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Seeding before Start means the first call already sees the seeded records.
        Server.Seed(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));
        Server.Start(port);
        Url = $"http://127.0.0.1:{port}";
    }

    public void Dispose() => Server.Stop();

    /// <summary>The pack's configuration, as the host fills it from a settings file: Windows credentials.</summary>
    public Dictionary<string, string> Settings(string password = null) => new Dictionary<string, string>
    {
        ["Portal URL"] = Url, ["Domain Username"] = Server.Username, ["Domain Password"] = password ?? Server.Password,
    };

    public AutomationPortalService Service(string password = null) =>
        new AutomationPortalService(new AutomationPortalSettings { PortalUrl = Url, Username = Server.Username, Password = password ?? Server.Password }, new WindowsAuthenticator());

    /// <summary>Runs an activity's HandleExecute with the ExecuteContext that Execute builds, and returns what it published.</summary>
    public ActivityResponse Run(ActivityBase activity, string[] inputs, params IFilterCriteria[] filters)
    {
        // The split is at the first '=' only, so a value may itself contain '=', and "Action="
        // gives an empty value.
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse();
        // One service per run, disposed once HandleExecute returns.
        using (var service = Service())
        {
            Invoke(activity, "HandleExecute", new ExecuteContext(request, response, service));
        }

        return response;
    }

    public static void Invoke(object target, string method, params object[] args)
    {
        try
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            // Rethrows the inner exception with its own stack trace, so tests assert on the
            // activity's exception type and not on TargetInvocationException.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>
    /// Single throws when the name was not published, or was published more than once.
    /// </summary>
    public static object Value(List<KeyValuePair<string, object>> item, string name) => item.Single(x => x.Key == name).Value;
}
