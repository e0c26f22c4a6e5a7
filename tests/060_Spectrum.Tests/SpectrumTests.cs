using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.IntegrationPack.CA.Spectrum.Activities;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Orchestrator.Host;
using Spectrum.Server;
using Xunit;

/// <summary>Each test class gets its own stand-in, loaded from seed.xml.</summary>
public class SpectrumFixture : IDisposable
{
    public const string Critical = "5a3f1c20-0001-1000-a001-0000000000a1", Minor = "5a3f1c20-0002-1000-a001-0000000000b2";

    public readonly SpectrumServer Server = new SpectrumServer("spectrum", "secret").Start();

    public SpectrumFixture() => Server.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml")));

    public void Dispose() => Server.Dispose();

    /// <summary>Runs a command as the activity hands it on after the licence check: through its ExecuteContext.</summary>
    public ActivityResponse Run<T>(T command, string[] inputs = null, IFilterCriteria[] filters = null, string password = "secret") where T : ISpectrumCommand
    {
        var request = new ActivityRequest((inputs ?? new string[0]).ToDictionary(i => i.Split('=')[0], i => i.Substring(i.IndexOf('=') + 1)), filters);
        var response = new ActivityResponse(request.Filters);
        using (var provider = new XmlWire(Server.Url, "spectrum", password))
            new ExecuteContext(provider, request, response).Execute(command);
        return response;
    }

    public static IFilterCollection Filters(params IFilterCriteria[] filters) => new ActivityRequest(new Dictionary<string, string>(), filters).Filters;

    public static object Value(List<KeyValuePair<string, object>> item, string name) => item.Single(p => p.Key == name).Value;

    public static object Published(ActivityResponse response, string name) => response.Published.Single(p => p.Key == name).Value;
}

public class SpectrumAlarmTests : IClassFixture<SpectrumFixture>
{
    private readonly SpectrumFixture sp;

    public SpectrumAlarmTests(SpectrumFixture sp) { this.sp = sp; }

    [Fact]
    public void GetAlarm_SendsFiltersAndPublishesChoiceLabelsAndHex()
    {
        var response = sp.Run(new GetAlarmCommand { Filters = SpectrumFixture.Filters(new FilterCriteria("Severity", Relation.EqualTo, "Critical")) });
        var alarm = Assert.Single(response.Items);
        Assert.Equal(SpectrumFixture.Critical, SpectrumFixture.Value(alarm, "Alarm Id"));
        Assert.Equal("Critical", SpectrumFixture.Value(alarm, "Severity"));
        Assert.Equal("0x10004", SpectrumFixture.Value(alarm, "Cause Code"));
        Assert.Equal(1, SpectrumFixture.Published(response, "Alarm Count"));
    }
}
