/*
 * Orchestrator monitor activity that polls for alarms every MonitorInterval seconds, defaulting to
 * 30. Design shows a monitor type browser, and Redesign then adds the filters and outputs for the
 * chosen type. Execute builds a MonitorAlarmCommand from the filters, interval, monitor type and
 * current SubscriptionId, then runs it. Afterwards it copies the command's SubscriptionId back
 * onto the activity, so a later Execute on the same instance sends that value again.
 */
using System;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    [Activity("Monitor Alarm", ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorAlarmActivity : SpectrumActivityBase
    {
        [ActivityInput("Monitor Interval", Default = 30)]
        [ActivityOutput("Monitor Interval", "The monitor polling interval in seconds.")]
        public int MonitorInterval { get; set; }

        /// <summary>
        /// Not an activity input. It holds the subscription id left on the last executed command.
        /// </summary>
        public string SubscriptionId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddMonitorTypeBrowserWithRedesign();
        }

        protected override void Redesign(DesignContext context)
        {
            context.AddMonitorTypeBrowserWithRedesign();

            if (context.HasInputValue("Monitor Type"))
            {
                string monitorType = context.GetStringValue("Monitor Type");

                // Only "New" and "Updated" get filters, and "Cleared" gets outputs alone. Any
                // other text adds nothing beyond the browser.
                switch (monitorType)
                {
                    case "New":
                        context.AddFiltersForMonitorAlarm(MonitorType.New);
                        context.AddOutputForMonitorAlarm(MonitorType.New);
                        break;
                    case "Updated":
                        context.AddFiltersForMonitorAlarm(MonitorType.Updated);
                        context.AddOutputForMonitorAlarm(MonitorType.Updated);
                        break;
                    case "Cleared":
                        context.AddOutputForMonitorAlarm(MonitorType.Cleared);
                        break;
                }
            }
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new MonitorAlarmCommand
            {
                Filters = context.Filters,
                MonitorInterval = MonitorInterval,
                SubscriptionId = SubscriptionId,
                MonitorType = (MonitorType)Enum.Parse(typeof(MonitorType), context.GetStringValue("Monitor Type"))
            };
            context.Execute(command);

            // Copied back after the run so that whatever subscription id the command now holds is
            // kept for later runs.
            SubscriptionId = command.SubscriptionId;
        }
    }
}
