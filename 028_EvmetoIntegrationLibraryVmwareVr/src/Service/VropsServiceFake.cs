/*
 * Test double for IVropsService that keeps no connection to a server. Only QueryAlerts produces
 * data: it hands back the last five alerts of the previous call followed by 95 freshly made ones.
 * It then stores the last five of that result in a static list shared by every instance. So the
 * first call returns 95 alerts and each later call returns 100, five of them repeated. Every other
 * member throws NotImplementedException.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

public class VropsServiceFake : IVropsService
{
    public VropsServiceFake(VropsServiceConfiguration configuration, ILogger logger)
    {
        // Configuration is required, while the logger is stored even when null.
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        Logger = logger;
    }

    public VropsServiceConfiguration Configuration { get; }

    public ILogger? Logger { get; set; }

    public string AddAlertNote(string alertId, string note)
    {
        throw new NotImplementedException();
    }

    public void AssignAlerts(IList<string> alertIds, string? userAccountId = null)
    {
        throw new NotImplementedException();
    }

    public void CancelAlerts(IList<string> alertIds)
    {
        throw new NotImplementedException();
    }

    public IList<VropsAlertType> GetAlertTypes(bool ignoreLegacy = true)
    {
        throw new NotImplementedException();
    }

    public IList<VropsUser> GetUsers(UserQuery query)
    {
        throw new NotImplementedException();
    }

    public IList<VropsAlert> QueryAlerts(AlertQuery query)
    {
        // A default PageRequestInfo is passed, and the overload below never reads it or the query.
        return QueryAlerts(query, new());
    }

    /// <summary>
    /// Static, so repeats carry over between separate fake instances.
    /// </summary>
    private static List<VropsAlert> _repeatingAlerts = [];

    public IList<VropsAlert> QueryAlerts(AlertQuery query, PageRequestInfo pageRequestInfo)
    {
        List<VropsAlert> toReturn =
        [
            ..
            _repeatingAlerts
        ];

        // 95 new alerts plus up to five carried over makes 100 per call once the list is primed.
        for (int i = 0; i < 95; i++)
        {
            toReturn.Add(NewAlert);
        }

        // Keeps the final five: from 95 items it skips 90 and keeps indexes 90 to 94; Math.Max
        // guards lists shorter than five.
        _repeatingAlerts = toReturn.Skip(Math.Max(0, toReturn.Count - 5))
            .Take(5)
            .ToList();

        return toReturn;
    }

    /// <summary>
    /// Each read builds a new alert with a fresh GUID and the current time as both start and update
    /// time; zero cancel and suspend times make those getters return null.
    /// </summary>
    private static VropsAlert NewAlert
    {
        get
        {
            DateTimeOffset theTimestamp = DateTimeOffset.UtcNow;

            return new VropsAlert
            {
                AlertId                     = Guid.NewGuid().ToString(),
                StartTimeUtcUnixTime        = theTimestamp.ToUnixTimeMilliseconds(),
                UpdateTimeUtcUnixTime       = theTimestamp.ToUnixTimeMilliseconds(),
                AlertDefinitionId           = "Alert def ID",
                AlertDefinitionName         = "Alert def name",
                AlertImpact                 = "Alert impact",
                AlertLevel                  = "Alert level",
                CancelTimeUtcUnixTime       = 0,
                ControlState                = "Alert control state",
                OwnerId                     = null,
                OwnerName                   = null,
                ResourceId                  = "Alert resource ID",
                Status                      = "Alert status",
                SuspendUntilTimeUtcUnixTime = 0,
                Subtype                     = "Alert subtype",
                Type                        = "Alert type"
            };
        }
    }

    public IList<VropsAlertNote> QueryAlertNotes(AlertNoteQuery query)
    {
        throw new NotImplementedException();
    }

    public IList<VropsAlertNote> QueryAlertNotes(AlertNoteQuery query, PageRequestInfo pageRequestInfo)
    {
        throw new NotImplementedException();
    }

    public IList<VropsResource> GetResources(ResourceQuery query)
    {
        throw new NotImplementedException();
    }

    public IList<VropsResource> GetResources(ResourceQuery query, PageRequestInfo pageRequestInfo)
    {
        throw new NotImplementedException();
    }

    public void ReleaseAlertsOwner(IList<string> alertIds)
    {
        throw new NotImplementedException();
    }

    public void RemoveAlertNote(string alertId, string noteId)
    {
        throw new NotImplementedException();
    }

    public void SuspendAlert(IList<string> alertId, int minutes)
    {
        throw new NotImplementedException();
    }
}
