/*
 * Supplies the alarm rules for the shared monitor processor: which timestamp counts, which alarms
 * are skipped and how an alarm is identified, all driven by the two flags.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class MonitorAlarmsProcessor : MonitorProcessor<Alarm>
    {
        public bool MonitorNew { get; set; }

        public bool MonitorUpdated { get; set; }

        protected override System.DateTime RecordTime(Alarm alarm)
        {
            return MonitorUpdated ? alarm.LastUpdatedAt : alarm.AlarmFoundAt;
        }

        protected override bool Exclude(Alarm alarm)
        {
            // When only updates are wanted, an alarm whose found time is not earlier than its
            // update time has not been updated and is skipped.
            return MonitorUpdated && !MonitorNew && alarm.AlarmFoundAt >= alarm.LastUpdatedAt;
        }

        protected override int RecordIdentity(Alarm alarm)
        {
            return GetAlarmHashCode(alarm);
        }

        public int GetAlarmHashCode(Alarm alarm)
        {
            // Identity mixes the id with the chosen time, so an alarm updated again at a new time
            // counts as new.
            return ((alarm.AlarmId != null ? alarm.AlarmId.GetHashCode() : 0) * 397) ^ RecordTime(alarm).GetHashCode();
        }
    }
}
