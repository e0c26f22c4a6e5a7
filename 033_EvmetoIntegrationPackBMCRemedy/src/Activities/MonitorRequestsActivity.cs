/*
 * Watches a chosen data form for new or updated requests, with the poll interval and the kinds of
 * change taken from inputs. Validate rejects a setup that monitors neither kind. The base Execute
 * validates first, so that check runs before any monitor is built. Execute passes each input to
 * the monitor builder in turn and stores the count that StartingNow returns.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Monitor Requests")]
    [ActivityMonitor]
    public class MonitorRequestsActivity : RemedyActivityBase
    {
        [ActivityInput("Monitor New Requests", Default = true)]
        public bool MonitorNewRequests { get; set; }

        [ActivityInput("Monitor Updated Requests", Default = true)]
        public bool MonitorUpdatedRequests { get; set; }

        /// <summary>
        /// The default comes from Defaults.MonitorInterval, and the value is handed to
        /// WithIntervalInSeconds, so it is read as seconds.
        /// </summary>
        [ActivityInput("Monitor Interval (seconds)", Default = Defaults.MonitorInterval)]
        public int MonitorInterval { get; set; }

        [ActivityOutput("Request Count", "The number of requests that were retrieved.")]
        public int RequestCount { get; private set; }

        protected override void Design(IDesignContext context)
        {
            context.AddInput("Remedy Application")
                .WithListBrowser(context.Applications)
                .WithRedesign();
        }

        protected override void Redesign(IDesignContext context)
        {
            Design(context);
            context.AddInput("Remedy Form")
                .WithListBrowser(context.WithApplication(Application).DataForms)
                .WithRedesign();

            context.WithForm(Form)
                .AddFilters()
                .AddOutputs();
        }

        protected override void Validate(IValidationContext context)
        {
            // For example, both flags false throws the ExceptionFactory exception, while either
            // flag true passes.
            if ( ! MonitorNewRequests && ! MonitorUpdatedRequests)
            {
                throw ExceptionFactory.InvalidMonitorTriggerException();
            }
        }

        protected override void Execute(IExecuteContext context)
        {
            // The builder options are all set before StartingNow, which is the call that produces
            // the count.
            RequestCount = context.Monitor(Form)
                .WithIntervalInSeconds(MonitorInterval)
                .IncludeNewRequests(MonitorNewRequests)
                .IncludeUpdatedRequests(MonitorUpdatedRequests)
                .StartingNow();
        }
    }
}
