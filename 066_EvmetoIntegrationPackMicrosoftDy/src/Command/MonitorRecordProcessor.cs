/*
 * Supplies the record rules for monitoring Dynamics entity records and holds the query setup that
 * MonitorRecordCmd builds once. Initialize must run before polling, because the timestamp,
 * exclusion and identity rules all read the stored monitor flags and entity.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public class MonitorRecordProcessor : MonitorProcessor<EntityOutputRec>
    {
        public void Initialize(IEntityInfo entity, IList<IAttributeInfo> attributes, Query query, bool monitorNew, bool monitorUpdated)
        {
            Entity = entity;
            Attributes = attributes;
            Query = query;
            MonitorNew = monitorNew;
            MonitorUpdated = monitorUpdated;
            Initialized = true;
        }

        /// <summary>
        /// Uses modifiedon whenever updates are monitored, which is the same attribute
        /// MonitorRecordQueryBuilder filters on. It uses createdon only when new records alone are
        /// watched.
        /// </summary>
        protected override DateTime RecordTime(EntityOutputRec rec)
        {
            if (!MonitorUpdated)
            {
                return (DateTime)rec["createdon"].Value;
            }

            return (DateTime)rec["modifiedon"].Value;
        }

        protected override bool Exclude(EntityOutputRec rec)
        {
            // When only updates are monitored, a record whose createdon is not earlier than its
            // modifiedon has not changed since creation and is skipped.
            if (MonitorUpdated && !MonitorNew)
            {
                var created = (DateTime)rec["createdon"].Value;
                var modified = (DateTime)rec["modifiedon"].Value;

                return created >= modified;
            }

            return false;
        }

        protected override object RecordIdentity(EntityOutputRec rec)
        {
            return GetRecordHashCode(rec);
        }

        public int GetRecordHashCode(EntityOutputRec rec)
        {
            if (Entity == null)
            {
                throw ExceptionFactory.EntityToMonitorNotSpecified();
            }

            // Identity is the id string's hash times 397, XORed with the timestamp's hash,
            // wrapping on overflow. Because the timestamp is part of it, a later update to an
            // already reported record gives a new identity and is reported again.
            unchecked
            {
                var result = rec[Entity.PrimaryIdAttrLogicalName].Value.ToString();
                return ((result != null ? result.GetHashCode() : 0) * 397) ^ RecordTime(rec).GetHashCode();
            }
        }

        public IEntityInfo Entity { get; private set; }
        public IList<IAttributeInfo> Attributes { get; private set; }
        public Query Query { get; private set; }
        public bool MonitorNew { get; private set; }
        public bool MonitorUpdated { get; private set; }
        public bool Initialized { get; private set; }
    }
}
