/*
 * Reports Salesforce API and storage limits as numeric outputs. DoDesign declares one number
 * output per name in Limits.List. DoExecute fetches the limits from the service and hands them to
 * LimitsPublisher, which writes a Max and a Remaining value for each of four limits. No inputs are
 * designed, so Validate has nothing to check.
 */
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Limits = Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Display.Limits;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher;
using Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Salesforce.Command
{
    public class GetLimitsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            foreach (string output in Limits.List)
            {
                ctx.DesignOutput(output)
                    .AsNumber();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var limits = ctx.Service.GetLimits();

            return new LimitsPublisher(limits);
        }

        protected override void Validate(IExecuteContext ctx)
        {
        }

        /// <summary>
        /// Holds the fetched limits until Publish is called.
        /// </summary>
        public class LimitsPublisher : IPublisher
        {
            private readonly ILimits _limits;

            public LimitsPublisher(ILimits limits)
            {
                _limits = limits;
            }

            /// <summary>
            /// The eight output names here are literal strings. They are kept separately from the
            /// Limits.List names that DoDesign declares, so renaming an output means editing both.
            /// </summary>
            public void Publish(IActivityResponse response)
            {
                response.Publish("Daily API Requests Max", _limits.DailyApiRequests.Max);
                response.Publish("Daily API Requests Remaining", _limits.DailyApiRequests.Remaining);
                response.Publish("Daily Async Apex Executions Max", _limits.DailyAsyncApexExecutions.Max);
                response.Publish("Daily Async Apex Executions Remaining", _limits.DailyAsyncApexExecutions.Remaining);
                response.Publish("Daily Bulk API Batches Max", _limits.DailyBulkApiBatches.Max);
                response.Publish("Daily Bulk API Batches Remaining", _limits.DailyBulkApiBatches.Remaining);
                response.Publish("Data Storage (MB) Max", _limits.DataStorageMB.Max);
                response.Publish("Data Storage (MB) Remaining", _limits.DataStorageMB.Remaining);
            }
        }
    }
}
