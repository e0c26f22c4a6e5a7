/*
 * Select options plus the interval that MonitorTable sets from its seconds input.
 */
using System;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IMonitorBuilder : ISelectCommandBuilder
    {
        TimeSpan MonitorInterval { get; set; }
    }
}
