/*
 * Adapts the Orchestrator activity interface to activities that run through a PowerShell gateway.
 * Design and Redesign wrap the designer in a design context and pass it to the subclass Design,
 * showing any exception in an error message box instead of letting it propagate. Execute checks
 * the license, builds a logger and asks the subclass for a gateway. It then opens the runspace and
 * runs the subclass Execute inside a using block, so the gateway is disposed even when execution
 * throws.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    public abstract class ActivityBasePs : ActivityBase
    {
        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        protected abstract IPsGateway CreatePsGateway(IActivityLogger logger);

        public override void Design(IActivityDesigner designer)
        {
            try
            {
                var ctx = new DesignContextPs(designer);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // Uses the same context type as Design but carries the redesign request, so one
                // subclass Design handles both calls.
                var ctx = new DesignContextPs(designer, request);
                Design(ctx);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            ValidateLicense();

            var logger = NewActivityLogger(activityResponse);

            using (var posh = CreatePsGateway(logger))
            {
                // Must run before the execute context is built and used, and passes no snap-ins or
                // modules. For the Exchange gateway, this call also connects to Exchange Online.
                posh.OpenRunspace(null, null);

                var ctx = new ExecuteContextPs(posh, activityRequest, activityResponse, logger);

                logger.LogInfo("Execute activity start");
                Execute(ctx);
                logger.LogInfo("Execute activity end");
            }
        }
    }
}
