/*
 * Keeps the settings for monitoring one object's records and overrides the MonitorProcessor hooks
 * for a record's time, whether it is skipped, and what identifies it. Initialize must run first,
 * because the hooks read Object and the monitor flags that it sets. Records are dictionaries keyed
 * by field name, and CreatedDate or LastModifiedDate is read from them as text and parsed.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command
{
    using System;
    using System.Collections.Generic;

    using Evmeto.IntegrationLibrary.Salesforce.Service;
    using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

    public class MonitorRecordProcessor : MonitorProcessor<IDictionary<string, object>>
    {
        public void Initialize(ObjectInfo obj, IList<FieldInfo> fields, IList<Filter> filters, bool monitorNew, bool monitorUpdated)
        {
            Object = obj;
            Fields = fields;
            Filters = filters;
            MonitorNew = monitorNew;
            MonitorUpdated = monitorUpdated;
            Initialized = true;
        }

        protected override DateTime RecordTime(IDictionary<string, object> rec)
        {
            // With MonitorUpdated set, the record is timed by LastModifiedDate, otherwise by
            // CreatedDate. A missing key throws from the dictionary indexer.
            return MonitorUpdated
                ? DateTime.Parse(rec["LastModifiedDate"].ToString())
                : DateTime.Parse(rec["CreatedDate"].ToString());
        }

        protected override bool Exclude(IDictionary<string, object> rec)
        {
            // Records are excluded only in updated-only mode. A record whose CreatedDate is not
            // before its LastModifiedDate (for example both 10:00) was not changed after it was
            // created.
            if (MonitorUpdated && !MonitorNew)
            {
                var createdDate = DateTime.Parse(rec["CreatedDate"].ToString());
                var lastModifiedDate = DateTime.Parse(rec["LastModifiedDate"].ToString());

                return createdDate >= lastModifiedDate;
            }

            return false;
        }

        protected override object RecordIdentity(IDictionary<string, object> rec)
        {
            return GetRecordHashCode(rec);
        }

        public int GetRecordHashCode(IDictionary<string, object> rec)
        {
            // Object is set only by Initialize, so calling this before Initialize throws.
            if (Object == null)
            {
                throw  ExceptionFactory.ObjectToMonitorNotSpecified();
            }

            unchecked
            {
                // The id's hash is multiplied by 397 and XORed with the record time's hash,
                // wrapping on overflow. A null id counts as 0, and when MonitorUpdated is set, a
                // record edited again gets a new identity.
                return (((string)rec[Object.GetIdField().Name])?.GetHashCode() ?? 0) * 397 ^ RecordTime(rec).GetHashCode();
            }
        }

        public ObjectInfo Object { get; private set; }

        public IList<FieldInfo> Fields { get; private set; }

        public IList<Filter> Filters { get; private set; }

        public bool MonitorNew { get; private set; }

        public bool MonitorUpdated { get; private set; }

        public bool Initialized { get; private set; }
    }
}
