/*
 * Activity that runs one named SharePoint task by calling a SharePoint service directly, not
 * through a PowerShell gateway. Design and Redesign build a service from the configuration with a
 * logger that discards output. They wrap it in a design context and let the command for the
 * selected task add its inputs, showing any errors in a message box. Execute checks the license
 * and the required SharePoint settings, then builds a service with the activity logger and passes
 * an execute context to the command.
 */
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    [Activity("Run SharePoint Task", ShowInputs = true, ShowFilters = true)]
    public class RunSharePointTask : ActivityBase
    {
        [ActivityOutput(outputName: "Task", description: "Task that was executed")]
        public string Task { get; set; }

        [ActivityConfiguration]
        [ActivityOutput]
        public SharePointConfiguration Configuration { get; set; }

        public override void Design(IActivityDesigner designer)
        {
            IDesignContext ctx;

            try
            {
                // The service is built from Configuration, so a Configuration that is not set when
                // the designer opens ends up as an error box.
                var spService = new SharePointService(Configuration.SharePointServiceConfig, NullActivityLogger.Instance);
                ctx = new DesignContextSp(spService, designer);
                Design(ctx);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        public override void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            IDesignContext ctx;

            try
            {
                var spService = new SharePointService(Configuration.SharePointServiceConfig, NullActivityLogger.Instance);
                // Same as Design, except that the context carries the redesign request.
                ctx = new DesignContextSp(spService, designer, request);
                Design(ctx);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared by Design and Redesign. Reading the current task lets a changed selection bring
        /// in a different command's inputs.
        /// </summary>
        private void Design(IDesignContext ctx)
        {
            ctx.DesignInput("Task")
                .AsString()
                .WithListBrowser(SharePointTaskOptions.List)
                .WithDefaultValue("Get Site")
                .WithRedesign();

            // Uses "Get Site" when the input is absent, matching the designed default.
            Task = ctx.ContainsInput("Task") ? ctx["Task"].AsString() : "Get Site";

            CommandFactory
                .CreateCommand("SharePoint", Task)
                .Design(ctx);
        }

        public override void Execute(IActivityRequest activityRequest, IActivityResponse activityResponse)
        {
            // License first, then settings, so no service is built from incomplete configuration.
            ValidateLicense();
            ValidateConfiguration();

            var activityLogger = NewActivityLogger(activityResponse);

            // Unlike the design path, this service reports through the activity logger.
            var spService = new SharePointService(
                Configuration.SharePointServiceConfig, activityLogger);

            var ctx = new ExecuteContextSp(
                spService: spService,
                activityRequest: activityRequest,
                activityResponse: activityResponse,
                logger: activityLogger);

            // Not wrapped in try, so exceptions from the command propagate out of Execute.
            activityLogger.LogInfo("Execute activity start");
            Execute(ctx);
            activityLogger.LogInfo("Execute activity end");
        }

        /// <summary>
        /// Checks only these four SharePoint strings; the configuration file path is not required.
        /// </summary>
        private void ValidateConfiguration()
        {
            // SP
            ValidateRequiredConfigurationProperty("SharePoint Admin User", Configuration.SharePointAdminUser);
            ValidateRequiredConfigurationProperty("SharePoint Admin Password", Configuration.SharePointAdminPassword);
            ValidateRequiredConfigurationProperty("SharePoint Resource URL", Configuration.SharePointResourceUrl);
            ValidateRequiredConfigurationProperty("SharePoint Admin URL", Configuration.SharePointTenantAdminUrl);
        }

        private void Execute(IExecuteContext ctx)
        {
            // The task is read again at run time, so the executed command follows the value passed
            // in, not the one seen at design time.
            Task = ctx.GetInputValue<string>("Task");

            CommandFactory
                .CreateCommand("SharePoint", Task)
                .Execute(ctx);
        }
    }
}
