/*
 * Carries the polling interval, filters, monitor type and a subscription id that
 * MonitorAlarmActivity reads back after execution.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class MonitorAlarmCommand : ISpectrumCommand
    {
        public int MonitorInterval { get; set; }

        public IFilterCollection Filters { get; set; }

        public string SubscriptionId { get; set; }

        public MonitorType MonitorType { get; set; }
    }
}
