/*
 * Base classes that connect the Orchestrator activity entry points to the pack's command contexts.
 * For Design and Redesign, ActivityBase registers AssemblyResolver and builds a VropsService with
 * a no-op logger. It wraps that service in a DesignContext, passing the redesign request or null,
 * and calls the subclass's Design overload. Any error is shown in a message box instead of being
 * thrown. Execute first validates the license and the three required configuration values, then
 * builds a logging service and an ExecuteContext and runs the subclass's Execute, letting errors
 * propagate. The resolver is removed in finally, so it is active only for the length of a call.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Windows.Forms;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    /// <summary>
    /// Declares the three Orchestrator entry points as abstract and holds the validation helpers
    /// that ActivityBase calls before each Execute.
    /// </summary>
    public abstract class ActivityBaseCommon : IActivityWithRedesign
    {
        private static readonly DateTime BuildDate = new DateTime(2026, 4, 13).AddDays(7);

        private const string ProductKeyX64 = "A2C4E578-2BB3-4464-B801-93F7FCB613C7";
        private const string ProductKeyX86 = "84A343C4-1D58-4171-A905-60C8B18585F2";
        /// <summary>
        /// ValidateLicense sends this key, which is set to the x64 value.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        public abstract void Design(IActivityDesigner designer);

        public abstract void Execute(IActivityRequest request, IActivityResponse response);

        public abstract void Redesign(IActivityDesigner designer, IRedesignRequest request);

        /// <summary>
        /// Runs first in each Execute, before the resolver is registered, so an exception from the
        /// validator ends the run without any logging.
        /// </summary>
        protected static void ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }

        /// <summary>
        /// Only null and "" are rejected, so a value of spaces passes; the message names the
        /// property by the display name the caller gives.
        /// </summary>
        protected static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
        {
            if (string.IsNullOrEmpty(propertyValue))
            {
                throw Domain.ExceptionFactory.RequiredConfigurationPropertyEx(propertyName);
            }
        }
    }

    /// <summary>
    /// Turns the designer or the request/response pair into a context and hands it to the protected
    /// overloads that each concrete activity implements.
    /// </summary>
    public abstract class ActivityBase : ActivityBaseCommon
    {
        /// <summary>
        /// Marked for the Orchestrator runtime to fill; Execute checks ServerUrl, Username and
        /// Password, and every entry point passes ServiceConfiguration to VropsService.
        /// </summary>
        [ActivityConfiguration]
        public VropsConfiguration Configuration { get; set; }

        public override void Design(IActivityDesigner designer)
        {
            try
            {
                // Registered before the service and context are built, so failed assembly loads
                // during design go through AssemblyResolver; the matching removal in finally keeps
                // repeated calls from stacking subscriptions.
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;

                var logger = NullActivityLogger.Instance;
                var service = new VropsService(VropsAuthService.GetInstance(logger), Configuration.ServiceConfiguration, logger);
                var context = new DesignContext(designer, null, service);
                Design(context);
            }
            catch (Exception ex)
            {
                // Design errors, including a missing Configuration, are swallowed here so the
                // designer only sees a dialog with the message.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.OnAssemblyResolve;
            }
        }

        public override void Redesign(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;

                var logger = NullActivityLogger.Instance;
                var service = new VropsService(VropsAuthService.GetInstance(logger), Configuration.ServiceConfiguration, logger);
                // Same path as Design except that the redesign request is passed on, which lets
                // the command see what it is redesigning.
                var context = new DesignContext(designer, redesignRequest, service);
                Design(context);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.OnAssemblyResolve;
            }
        }

        public override void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // Both checks run outside the try, so their exceptions reach Orchestrator directly and
            // the handler is never added.
            ValidateLicense();
            ValidateConfiguration();
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;

                // This logger writes through activityResponse under the given source string,
                // unlike the no-op logger used at design time.
                var logger = new ActivityLogger("Evmeto.Vmware.Vrops.IP", activityResponse);
                var service = new VropsService(VropsAuthService.GetInstance(logger), Configuration.ServiceConfiguration, logger);
                var context = new ExecuteContext(activityRequest, activityResponse, service, logger);

                logger.LogInfo("Execute activity start.");
                Execute(context);
                // Reached only when the command returns normally; there is no catch, so a command
                // exception skips this line and propagates after finally.
                logger.LogInfo("Execute activity end.");                
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.OnAssemblyResolve;
            }
        }

        private void ValidateConfiguration()
        {
            // Checked in order and the first failure throws; for example, an empty Username with
            // Server URL set throws for "Username" and Password is never checked.
            ValidateRequiredConfigProperty("Server URL", Configuration.ServerUrl);
            ValidateRequiredConfigProperty("Username", Configuration.Username);
            ValidateRequiredConfigProperty("Password", Configuration.Password);
        }

        protected abstract void Design(IDesignContext ctx);
        protected abstract void Execute(IExecuteContext ctx);
    }
}
