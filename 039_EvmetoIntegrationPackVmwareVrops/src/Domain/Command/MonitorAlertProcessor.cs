/*
 * Adapts the generic monitor processor to alerts. Identity is AlertId, ordering time is
 * StartTimeUtc, and no alert is excluded. It also holds the alert type list read by the query
 * builder and publisher.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public class MonitorAlertProcessor : MonitorProcessor<VropsAlert>
    {
        public bool Initialized { get; private set; }

        public void Initialize(IList<VropsAlertType> alertTypes)
        {
            AlertTypes = alertTypes;
            // Initialized becomes true only through this method.
            Initialized = true;
        }

        public IList<VropsAlertType> AlertTypes { get; set; } = new List<VropsAlertType>();

        protected override System.DateTimeOffset RecordTime(VropsAlert alert)
        {
            // Every new alert passes through here, so one alert without StartTimeUtc makes
            // ProcessResults throw.
            return alert.StartTimeUtc.HasValue ? alert.StartTimeUtc.GetValueOrDefault() : throw new VropsDomainException("StartTimeUtc value cannot be null");
        }

        protected override bool Exclude(VropsAlert alert)
        {
            return false;
        }

        protected override object RecordIdentity(VropsAlert alert)
        {
            return alert.AlertId;
        }
    }
}
