using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using ImpactManager.Server;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Xunit;

/// <summary>The stand-in with seed.json loaded, and the contexts the activities build, behind their licence check.</summary>
public class ImFixture : IDisposable
{
    public readonly ImServer Server = new ImServer().Start();

    public ImFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    public WebServiceConfig Config => new WebServiceConfig { Host = "127.0.0.1", Port = Server.Port.ToString(), Protocol = "HTTP", TimeoutMinutes = 1 };

    public ImpactManagerWrapper Service(ActivityResponse response = null) => new ImpactManagerWrapper(Config, new ActivityLogger(response ?? new ActivityResponse()));
}

public class BemJobTests : IClassFixture<ImFixture>
{
    private readonly ImFixture im;

    public BemJobTests(ImFixture im) { this.im = im; }

    [Fact]
    public void CreateEvent_DesignListsClassesAndSlots()
    {
        var designer = new ActivityDesigner();
        new CreateEventDesignContext(im.Service()).Design("cell1", designer);
        Console.WriteLine(string.Join("\n", designer.Inputs));
    }
}
