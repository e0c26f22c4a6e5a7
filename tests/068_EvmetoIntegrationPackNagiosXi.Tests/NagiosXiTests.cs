using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.NagiosXi;
using Evmeto.IntegrationPack.NagiosXi.Activities;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using NagiosXi.Server;
using Orchestrator.Host;
using Xunit;

/// <summary>The stand-in with seed.json loaded, and the contexts ActivityBase.Execute builds, behind its licence check.</summary>
public class NagiosFixture : IDisposable
{
    public readonly NagiosXiServer Server = new NagiosXiServer("nagiosadmin", "secret", "api-key").Start();

    public NagiosFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")));

    public void Dispose() => Server.Dispose();

    public ServiceConfiguration Config(string key = "api-key", string password = "secret") =>
        new NagiosXiConfiguration { ServerUrl = Server.Url, UserName = "nagiosadmin", Password = password, Key = key, TimeoutSeconds = 10 }.ServiceConfig;

    public (ActivityResponse, ExecuteContext) Context(string[] inputs, IFilterCriteria[] filters = null, ServiceConfiguration config = null)
    {
        var request = new ActivityRequest(inputs.ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse(request.Filters);
        var logger = new ActivityLogger(Strings.EvmetoNagiosXiIp, response);
        return (response, new ExecuteContext(request, response, logger, new NagiosApiService(config ?? Config())));
    }

    /// <summary>Runs a command and returns the response with one "output|output" line an item, of the outputs asked for.</summary>
    public (ActivityResponse, List<string>) Run(string command, string[] inputs, IFilterCriteria[] filters = null, params string[] outputs)
    {
        var (response, ctx) = Context(inputs, filters);
        CommandFactory.CreateCommand(command).Execute(ctx);
        return (response, response.Items.Select(i => string.Join("|", outputs.Select(o => Convert.ToString(i.First(p => p.Key == o).Value)))).ToList());
    }

    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;

    public static FilterCriteria Filter(string name, Relation relation, string value) => new FilterCriteria(name, relation, value);

    public static readonly string[] Window = { "Start Time=2024-05-01T00:00:00", "End Time=2024-05-02T00:00:00" };
}

public class NagiosXiJobTests : IClassFixture<NagiosFixture>
{
    private readonly NagiosFixture nx;

    public NagiosXiJobTests(NagiosFixture nx) { this.nx = nx; }

    [Fact]
    public void GetHosts_SendsFiltersToTheServer()
    {
        var (response, items) = nx.Run("Get Hosts", new string[0], new[] { NagiosFixture.Filter("Host Name", Relation.StartsWith, "web") }, "Host ID", "Host Name", "Host Address", "Notifications Enabled");
        Assert.Equal(new[] { "1|web01|10.0.0.11|True" }, items);
        Assert.Equal(1, NagiosFixture.Published(response, "Host Count"));
    }
}
