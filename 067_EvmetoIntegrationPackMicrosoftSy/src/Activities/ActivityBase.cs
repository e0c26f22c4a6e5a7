/*
 * Bridges the Orchestrator activity interface to subclasses. Design and Redesign wrap the designer
 * in a DesignContext and pass it to the abstract Design. Execute runs a license check, builds a
 * logger and a PowerShell gateway from the subclass, and hands them to the abstract Execute inside
 * an ExecuteContext. Design-time errors are shown in a dialog, while run-time errors propagate to
 * the caller.
 */
using Evmeto.Common.PowerShellFramework;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Windows.Forms;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;
using ActivityLogger = Evmeto.Common.Integration.Activity.Log.ActivityLogger;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Activities
{
	public abstract class ActivityBase : IActivityWithRedesign
	{
        /// <summary>
        /// Passes a fixed product identifier and the build date to Management.LicenseValidator;
        /// Execute calls it before any logging or gateway work.
        /// </summary>
        internal class LicenseValidator
	    {
	        private static readonly DateTime BuildDate = new DateTime(2020, 4, 21);

	        public static void Validate()
	        {
	            new Management.LicenseValidator().Validate(
	                "83DED84E-E382-463C-BD73-6945DDE8C78B",
	                BuildDate);
	        }
	    }

        #region Design

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // No redesign request is passed here, so the subclass sees an initial design;
                // Redesign below differs only in passing on the request it receives.
                var context = new DesignContext(designer, null, null);
                Design(context);
            }
            catch (Exception ex)
            {
                // The message is shown and the exception swallowed, so a failure in the subclass's
                // Design does not escape this method.
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

	    public void Redesign(IActivityDesigner designer, IRedesignRequest request)
	    {
            try
            {
                var context = new DesignContext(designer, request, null);
                Design(context);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Execute

        /// <summary>
        /// Order matters: license check first, then the logger bound to the response, then the
        /// gateway, which the subclass creates with that logger.
        /// </summary>
        public void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            LicenseValidator.Validate();

            var logger = NewActivityLogger(activityResponse);
            // The using block disposes the gateway whether the subclass's Execute returns or
            // throws; nothing is caught here, so exceptions reach the caller after disposal.
            using (var psGateway = CreatePsGateway(logger))
            {
                var context = new ExecuteContext(psGateway, activityRequest, activityResponse, logger);
                logger.LogInfo("Execute activity start");
                Execute(context);
                // Logged only when the subclass's Execute returns normally.
                logger.LogInfo("Execute activity end");
            }
        }

        private static IActivityLogger NewActivityLogger(IActivityResponse response)
        {
            return new ActivityLogger("Evmeto.SystemCenter.IP", response);
        }

        private static IActivityLogger NullActivityLogger
        {
            get { return new ActivityLogger("Evmeto.SystemCenter.IP", null); }
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// CreatePsGateway is called once per Execute, and the gateway it returns is disposed when
        /// that Execute ends.
        /// </summary>
        protected abstract void Design(IDesignContext ctx);
		protected abstract void Execute(IExecuteContext ctx);
		protected abstract IPsGateway CreatePsGateway(IActivityLogger logger);

		#endregion
	}
}
