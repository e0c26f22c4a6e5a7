/*
 * The base class for this pack's Orchestrator activities. At design time it wraps the designer in
 * a design context and passes it to the subclass's Design. At run time it checks the license,
 * validates the connection settings in Config, builds the API service and a logger, and hands all
 * of them to the subclass's Execute in one execute context. Design and Redesign show any exception
 * in a message box, while Execute lets exceptions reach the caller.
 */
using System;
using System.Windows.Forms;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        private const string ProductKeyX86 = "E09B9ADB-23D3-45F1-9889-503B2D837391";
        private const string ProductKeyX64 = "D9AD5293-9FEF-43E0-8333-6B4615B1319D";
        /// <summary>
        /// ProductKey points at the X64 constant, and that is the value ValidateLicense passes to
        /// the license validator.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        private static readonly DateTime BuildDate = new DateTime(2024, 5, 29).AddDays(7);

        /// <summary>
        /// Config holds the connection configuration and is also an output, so its output-marked
        /// properties (server URL and user name) are published alongside the activity's results.
        /// </summary>
        [ActivityConfiguration]
        [ActivityOutput]
        public NagiosXiConfiguration Config { get; set; }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                // With no redesign request, the context's request is null and no API service is
                // attached.
                var context = CreateDesignContext(designer);
                Design(context);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // Redesign runs the same subclass Design as Design does, only with the redesign
                // request placed in the context.
                var context = CreateDesignContext(designer, request);
                Design(context);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public virtual void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // The license is checked first, so an invalid license stops the run before any setting
            // is validated or anything is logged.
            ValidateLicense();

            // CreateService throws on a missing setting before the logger exists, so such a
            // failure leaves no start entry in the log.
            var service = CreateService();
            var logger = CreateActivityLogger(activityResponse);
            var context = CreateExecuteContext(activityRequest, activityResponse, logger, service);

            logger.LogInfo("Execute activity start");
            // If the subclass Execute throws, the end entry is not logged and the exception
            // propagates unhandled.
            Execute(context);
            logger.LogInfo("Execute activity end");
        }

        private NagiosApiService CreateService()
        {
            // The checks run in order and the first missing setting throws with its label. For
            // example, an empty user name together with an empty password reports only User Name.
            ValidateRequired("Nagios XI Server URL", Config.ServerUrl);
            ValidateRequired("User Name", Config.UserName);
            ValidateRequired("Password", Config.Password);
            ValidateRequired("Key", Config.Key);
            ValidateRequired("Timeout (sec)", Config.TimeoutSeconds);

            // The service receives the same ServiceConfig object that the Config setters write
            // through to, including the skip-certificate flag, which is not validated here.
            return new NagiosApiService(Config.ServiceConfig);
        }

        protected abstract void Design(IDesignContext ctx);

        protected abstract void Execute(IExecuteContext ctx);

        protected IExecuteContext CreateExecuteContext(IActivityRequest request,
                                                       IActivityResponse response,
                                                       IActivityLogger logger,
                                                       INagiosApiService service)
        {
            return new ExecuteContext(request, response, logger, service);
        }

        protected IDesignContext CreateDesignContext(IActivityDesigner designer,
                                                     IRedesignRequest redesignRequest = null,
                                                     INagiosApiService service = null)
        {
            // Both optional arguments may be null, and the callers in this class never pass a
            // service.
            return new DesignContext(designer, redesignRequest, service);
        }

        protected static IActivityLogger CreateActivityLogger(IActivityResponse response)
        {
            var logSource = "Evmeto.NagiosXi.IP";

            return new ActivityLogger(logSource, response);
        }

        protected static void ValidateLicense()
        {
            var licenseValidator = new LicenseValidator();
            licenseValidator.Validate(ProductKey, BuildDate);
        }

        /// <summary>
        /// Throws the missing-property exception, naming the given label, for any value that the
        /// IsNullOrEmpty extension reports as empty.
        /// </summary>
        private static void ValidateRequired(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredConfigProperty(name);
            }
        }

        /// <summary>
        /// A numeric setting counts as missing when it is zero or negative: a timeout of 0 throws
        /// and a timeout of 1 passes.
        /// </summary>
        private static void ValidateRequired(string name, int value)
        {
            if (value <= 0)
            {
                throw ExceptionFactory.MissingRequiredConfigProperty(name);
            }
        }
    }
}
