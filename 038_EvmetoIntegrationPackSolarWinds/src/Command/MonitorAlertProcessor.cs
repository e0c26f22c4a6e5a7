/*
 * Tracks SolarWinds alert records, held as field-to-value dictionaries, for the generic monitor
 * logic in MonitorProcessor. Initialize must supply the alert field list first, because both
 * record time and identity look fields up in it by name. A record's time is its triggered time
 * converted to UTC. Its identity is a hash of the active alert id and that time, which the base
 * class uses to drop records it has already reported.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class MonitorAlertProcessor : MonitorProcessor<IDictionary<string, object>>
    {
        public static string TriggeredDateTimeFieldName = "AlertActive.TriggeredDateTime";

        public IList<FieldInfo> AlertFields { get; private set; }

        public bool Initialized { get; private set; }

        /// <summary>
        /// Must run before ProcessResults. Initialized is set here but never read in this class.
        /// </summary>
        public void Initialize(IList<FieldInfo> alertFields)
        {
            AlertFields = alertFields;
            Initialized = true;
        }

        protected override DateTime RecordTime(IDictionary<string, object> rec)
        {
            return TriggeredDateTime(rec);
        }

        private DateTime TriggeredDateTime(IDictionary<string, object> rec)
        {
            var triggeredDateTimeField = FieldInfo.GetField(TriggeredDateTimeFieldName, AlertFields);
            // Values are keyed by the field's display name. A record without that key makes the
            // indexer throw KeyNotFoundException.
            var triggeredDateTimeValue = rec[triggeredDateTimeField.DisplayName];

            if (FieldHandlerDateTime.IsNull(triggeredDateTimeValue))
                throw new ApplicationException("Triggered DateTime value cannot be null");

            var fieldHandler = new FieldHandlerDateTime(triggeredDateTimeField);
            return fieldHandler.GetValue(triggeredDateTimeValue).ToUniversalTime();
        }

        protected override bool Exclude(IDictionary<string, object> rec)
        {
            return false;
        }

        protected override object RecordIdentity(IDictionary<string, object> rec)
        {
            return GetRecordHashCode(rec);
        }

        public int GetRecordHashCode(IDictionary<string, object> rec)
        {
            // The id hash is multiplied by 397 before the XOR so the two parts mix unevenly; e.g.
            // an id part hashing to 5 contributes 1985.
            return (ActiveAlertId(rec).GetHashCode()*397) ^ TriggeredDateTime(rec).GetHashCode();
        }

        private long ActiveAlertId(IDictionary<string, object> rec)
        {
            var activeAlertIdField = FieldInfo.GetField("AlertActive.AlertActiveID", AlertFields);
            var activeAlertIdHandler = new FieldHandlerLong(activeAlertIdField);
            var activeAlertId = rec[activeAlertIdField.DisplayName];

            return activeAlertIdHandler.GetValue(activeAlertId);
        }
    }
}
