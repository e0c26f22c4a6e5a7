/*
 * Reuses the select command text builder for one table and adds only a monitoring interval, kept
 * as a TimeSpan.
 */
using Evmeto.IntegrationPack.SqlServer.Data;
using System;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    internal sealed class MonitorBuilder : SelectCommandTextBuilder, IMonitorBuilder
    {
        public MonitorBuilder(SchemaTable table) : base(table)
        {
        }

        public TimeSpan MonitorInterval { get; set; }
    }
}
