/*
 * Supplies event rules for the shared monitor processor: events are timed by EventFoundAt and none
 * are skipped. Identity mixes EventId with that time, and a null id adds 0.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class MonitorEventsProcessor : MonitorProcessor<Event>
    {
        protected override System.DateTime RecordTime(Event ev)
        {
            return ev.EventFoundAt;
        }

        protected override bool Exclude(Event ev)
        {
            return false;
        }

        protected override int RecordIdentity(Event ev)
        {
            return GetEventHashCode(ev);
        }

        public int GetEventHashCode(Event ev)
        {
            return ((ev.EventId != null ? ev.EventId.GetHashCode() : 0) * 397) ^ RecordTime(ev).GetHashCode();
        }
    }
}
