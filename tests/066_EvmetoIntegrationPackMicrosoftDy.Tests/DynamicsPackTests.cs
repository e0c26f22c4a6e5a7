using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationPack.Microsoft.Dynamics;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Activities;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.Xrm.Tooling.Connector;
using Orchestrator.Host;
using Xunit;

/// <summary>
/// Pack 066 (with library 055) behind its licence check: the contexts ActivityBase builds, against an organization
/// of the XRM Tooling stand-in loaded from its seed under a URL of the test's own.
/// </summary>
public class DynamicsPackTests : IDisposable
{
    static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
    readonly string _url = "https://org-" + Guid.NewGuid().ToString("N") + ".stand-in/";
    readonly Organization _org;
    readonly MicrosoftDynamicsConfiguration _config;
    readonly string _folder = Path.Combine(Path.GetTempPath(), "d365-" + Guid.NewGuid().ToString("N"));
    readonly List<IDisposable> _services = new List<IDisposable>();

    public DynamicsPackTests()
    {
        _org = new Organization(new Dictionary<string, object> { ["url"] = _url, ["uniqueName"] = "contoso", ["clientId"] = "stand-in-client", ["clientSecret"] = "stand-in-secret" },
            Seed("entities"), Seed("records"));
        Organizations.Register(_org);
        _config = new MicrosoftDynamicsConfiguration(new DynamicsServiceConfig { ServiceUrl = _url, ClientId = "stand-in-client", ClientSecret = "stand-in-secret" })
        {
            ConfigFilePath = Path.Combine(Dir, "Evmeto.IntegrationPack.Microsoft.Dynamics.Configuration.xml")
        };
        Directory.CreateDirectory(_folder);
    }

    static object[] Seed(string key) =>
        (object[])((Dictionary<string, object>)new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(File.ReadAllText(Path.Combine(Dir, "XrmTooling.seed.json"))))[key];

    public void Dispose()
    {
        _services.ForEach(s => s.Dispose());
        Directory.Delete(_folder, true);
    }

    DynamicsService Service(ILogger logger)
    {
        var service = new DynamicsService(_config.ServiceConfig, logger, Display.ReservedOrchestratorOutputs);
        _services.Add(service);
        return service;
    }


    static Dictionary<string, string> Inputs(string[] inputs) => inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1));

    [Fact]
    public void Probe()
    {
        var designer = new ActivityDesigner();
        var ctx = new DesignContext(designer, new ActivityRequest(Inputs(new[] { "Entity Type=Case [incident]" })), Service(new Logger(NullActivityLogger.Instance)), _config.ConfigFilePath);
        CommandFactory.CreateCommand("Update Record").Design(ctx);
    }
}
