/*
 * Runs table operations for an execution context. Each call forwards the parent's inputs and
 * filters to the table gateway. The read operations hand the resulting records to the parent to
 * publish and return the published count. Insert publishes the returned identity under the
 * identity column name, and monitoring polls the table until records appear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public class TableExecutionContext : ITableExecutionContext
    {
        private readonly ExecuteContext _parent;
        private readonly ITableGateway _table;

        public TableExecutionContext(ExecuteContext parent, ITableGateway table)
        {
            _parent = parent;
            _table = table;
        }

        public string IdentityColumn
        {
            get { return _table.GetIdentityColumn(); }
        }

        public int Delete()
        {
            return _table.DeleteRecords(_parent.Filters);
        }

        public void Insert()
        {
            var identity = _table.Insert(_parent.Inputs);

            // A null or empty result from the gateway means there is no identity to publish.
            if (string.IsNullOrEmpty(identity) == false)
            {
                _parent.Publish(IdentityColumn, identity);
            }
        }

        /// <summary>
        /// The caller configures the monitor before polling starts.
        /// </summary>
        public int Monitor(Action<IMonitorBuilder> configure)
        {
            var monitor = _table.CreateMonitorBuilder();
            configure(monitor);
            return MonitorRecords(monitor);
        }

        /// <summary>
        /// Sleeps for the monitor interval before every query, including the first. It repeats
        /// until PublishRecords reports at least one record, blocking the calling thread in the
        /// meantime.
        /// </summary>
        public int MonitorRecords(IMonitorBuilder monitor)
        {
            IEnumerable<IDataRecord> records;
            int recordCount;
            do
            {
                Thread.Sleep(monitor.MonitorInterval);
                records = _table.MonitorRecords(_parent.Inputs, _parent.Filters, monitor);
            } while (0 == (recordCount = _parent.PublishRecords(records)));

            return recordCount;
        }

        public int Select(Action<ISelectCommandBuilder> configure)
        {
            var records = _table.SelectRecords(_parent.Inputs, _parent.Filters, configure);
            return _parent.PublishRecords(records);
        }

        public int Update()
        {
            return _table.UpdateRecords(_parent.Inputs, _parent.Filters);
        }
    }
}
