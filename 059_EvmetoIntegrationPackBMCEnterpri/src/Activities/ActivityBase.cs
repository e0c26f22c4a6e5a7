/*
 * Provides the shared lifecycle for activities that call the event web service. Design and
 * redesign pass the primary cell name to subclass hooks and show any exception in a message box
 * instead of letting it escape. Execute runs the subclass's ExecuteActivity against the primary
 * cell. When a backup cell is configured, a WebServiceException leads to a warning, a wait of
 * RetryDelay seconds and one retry on the backup cell. Any exception that still escapes is logged
 * and rethrown wrapped in ActivityException, while static helpers read typed inputs and separate
 * connection settings from activity data.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Configuration;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    public abstract class ActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Every cell name, delay and web-service setting used below comes from this object; if it
        /// is null, the accesses below throw NullReferenceException, which Design and Redesign show
        /// in a dialog and Execute wraps in ActivityException.
        /// </summary>
        [ActivityConfiguration]
        [ActivityOutput]
        public BemConfiguration Config { get; set; }

        public void Design(IActivityDesigner designer)
        {
            try
            {
                DesignActivity(designer, Config.PrimaryCellName);
            }
            catch (Exception ex)
            {
                // The exception is shown and then swallowed, so design finishes with whatever
                // inputs and outputs the hook added before it threw.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        protected abstract void DesignActivity(IActivityDesigner designer, string cellName);

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                RedesignActivity(designer, request, Config.PrimaryCellName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        protected abstract void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName);

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // One logger bound to this response serves the primary attempt, the backup retry and
            // the final error handler.
            var logger = new ActivityLogger(response);

            try
            {
                TryExecuteOnPrimaryCell(request, response, logger);
            }
            catch (Exception ex)
            {
                // Reached when the primary attempt fails with a non-web-service exception, when no
                // backup cell is set, or when the backup retry fails; the handler always rethrows.
                HandleExecuteEx(logger, ex);
            }
        }

        private void TryExecuteOnPrimaryCell(IActivityRequest request, IActivityResponse response, IActivityLogger logger)
        {
            try
            {
                ExecuteActivity(request, response, logger, Config.PrimaryCellName);
            }
            catch (WebServiceException ex)
            {
                // A null or empty backup name means no failover, and the original exception is
                // rethrown with its stack trace intact.
                if (string.IsNullOrEmpty(Config.BackupCellName))
                {
                    throw;
                }

                HandleTryExecuteEx(logger, ex);
                // The backup call is not wrapped here, so a second failure propagates to Execute's
                // handler.
                RetryExecuteOnBackupCell(request, response, logger);
            }
        }

        private void RetryExecuteOnBackupCell(IActivityRequest request, IActivityResponse response, IActivityLogger logger)
        {
            // RetryDelay is in seconds: the default 0 retries at once, and 5 blocks the thread for
            // 5000 ms; any negative value gives Thread.Sleep a negative argument other than -1,
            // which it rejects with ArgumentOutOfRangeException.
            Thread.Sleep(Config.RetryDelay * 1000);
            ExecuteActivity(request, response, logger, Config.BackupCellName);
        }

        /// <summary>
        /// Called with the primary cell name and, after a web-service failure, a second time with
        /// the backup cell name, so implementations cannot assume one call per Execute.
        /// </summary>
        protected abstract void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName);

        /// <summary>
        /// Used as the leading word of error and warning messages, for example "Get Event error for
        /// cell ...".
        /// </summary>
        protected abstract string ActivityName
        {
            get;
        }

        private void HandleExecuteEx(IActivityLogger logger, Exception ex)
        {
            var message = string.Format(CultureInfo.InvariantCulture, "{0} error for cell {1}: {2}.", ActivityName, Config.PrimaryCellName, ex.Message);

            // The message goes in as an argument to a "{0}" template, so braces in the exception
            // text are not parsed as placeholders by the logger's string.Format.
            logger.LogError("{0}", message);
            // Wrapping keeps the original exception as InnerException.
            throw new ActivityException(message, ex);
        }

        private void HandleTryExecuteEx(IActivityLogger logger, WebServiceException ex)
        {
            // The summary names the exception type rather than its text; the text is passed
            // separately as the report details.
            var message = string.Format(CultureInfo.InvariantCulture, "{0} error for primary cell {1}: {2}.  Retrying backup cell {3}.", 
                                        ActivityName, 
                                        Config.PrimaryCellName, 
                                        ex.GetType().Name, 
                                        Config.BackupCellName);

            logger.LogWarning(message, ex.Message);
            logger.ReportWarning(message, ex.Message);
        }

        /// <summary>
        /// The three readers return a fallback of empty string, false or 0 when the indexer yields
        /// null; conversion errors from AsString, AsBoolean or AsInt32 are not caught.
        /// </summary>
        public static string GetInputValueAsString(string name, IActivityRequest request)
        {
            var v = request.Inputs[name];
            return v?.AsString() ?? string.Empty;
        }

        public static bool GetInputValueAsBool(string name, IActivityRequest request)
        {
            var v = request.Inputs[name];
            return v?.AsBoolean() ?? false;
        }

        public static int GetInputValueAsInt32(string name, IActivityRequest request)
        {
            var v = request.Inputs[name];
            return v?.AsInt32() ?? 0;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so these names must match the
        /// configuration's ActivityInput labels exactly.
        /// </summary>
        public static bool IsConfigInput(string inputName)
        {
            return inputName == "Enterprise Manager Host" ||
                   inputName == "Enterprise Manager Port" ||
                   inputName == "Primary Cell Name" ||
                   inputName == "Backup Cell Name" ||
                   inputName == "Retry Delay (seconds)" ||
                   inputName == "Web Service Timeout (minutes)" ||
                   inputName == "Cell Response Timeout (seconds)" ||
                   inputName == "Query Timeout (seconds)" ||
                   inputName == "Protocol";
        }

        /// <summary>
        /// Republishes each non-configuration input under its own name, so connection settings are
        /// not echoed as outputs.
        /// </summary>
        protected void PublishInputs(IActivityInputs inputs, IActivityResponse response)
        {
            foreach (var inputName in inputs.InputNames)
            {
                if (IsConfigInput(inputName))
                {
                    continue;
                }

                response.Publish(inputName, inputs.GetInput(inputName));
            }
        }
    }
}
