/*
 * Supplies the alert-history details that the MonitorProcessor base uses. A record's time is its
 * AlertHistory.TimeStamp in UTC, no record is excluded, and a record's identity is a hash of its
 * AlertHistoryID and that time. Initialize must be given the AlertHistory field list before
 * records are processed, because both lookups resolve fields from it.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class MonitorAlertHistoryProcessor : MonitorProcessor<IDictionary<string, object>>
    {
        /// <summary>
        /// Qualified names are resolved against AlertHistoryFields, while records are keyed by each
        /// field's DisplayName.
        /// </summary>
        public static string TimeStampFieldName = "AlertHistory.TimeStamp";
        public static string AlertHistoryIdFieldName = "AlertHistory.AlertHistoryID";

        public IList<FieldInfo> AlertHistoryFields { get; private set; }

        public bool Initialized { get; private set; }

        public void Initialize(IList<FieldInfo> alertHistoryFields)
        {
            AlertHistoryFields = alertHistoryFields;
            Initialized = true;
        }

        protected override DateTime RecordTime(IDictionary<string, object> rec)
        {
            return TimeStamp(rec);
        }

        private DateTime TimeStamp(IDictionary<string, object> rec)
        {
            var field = FieldInfo.GetField(TimeStampFieldName, AlertHistoryFields);
            // Record dictionaries are keyed by display name, so the field is found by qualified
            // name and then indexed by DisplayName.
            var value = rec[field.DisplayName];
            if (FieldHandlerDateTime.IsNull(value))
            {
                // A null timestamp throws, since the record could not be placed in any time
                // window.
                throw new ApplicationException("TimeStamp value cannot be null");
            }

            var handler = new FieldHandlerDateTime(field);
            // ToUniversalTime treats Local and Unspecified kinds as local time and leaves Utc
            // values unchanged.
            return handler.GetValue(value).ToUniversalTime();
        }

        protected override bool Exclude(IDictionary<string, object> rec)
        {
            return false; // No exclusions
        }

        protected override object RecordIdentity(IDictionary<string, object> rec)
        {
            return GetRecordHashCode(rec);
        }

        public int GetRecordHashCode(IDictionary<string, object> rec)
        {
            // For ID 5, long.GetHashCode() is 5, so the left term is 1985, which is then XORed
            // with the timestamp's hash.
            return (AlertHistoryId(rec).GetHashCode() * 397) ^ TimeStamp(rec).GetHashCode();
        }

        private long AlertHistoryId(IDictionary<string, object> rec)
        {
            var field = FieldInfo.GetField(AlertHistoryIdFieldName, AlertHistoryFields);
            var handler = new FieldHandlerLong(field);

            var value = rec[field.DisplayName];
            // The long handler converts the raw dictionary value for the field's type.
            return handler.GetValue(value);
        }
    }
}
