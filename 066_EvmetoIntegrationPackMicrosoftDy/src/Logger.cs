/*
 * Implements the integration library's ILogger by passing every call unchanged to an
 * IActivityLogger, so library code can log through the Orchestrator activity. The Log methods take
 * a message and format arguments, and the Report methods add a summary line before them.
 */
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics
{
    public class Logger : ILogger
    {
        private readonly IActivityLogger _activityLogger;

        public Logger(IActivityLogger logger)
        {
            _activityLogger = logger;
        }

        /// <summary>
        /// Builds its own ActivityLogger tied to this response and labelled with loggerContext.
        /// </summary>
        public Logger(IActivityResponse response, string loggerContext)
        {
            _activityLogger = new ActivityLogger(loggerContext, response);
        }

        public void LogInfo(string message, params object[] arguments)
        {
            _activityLogger.LogInfo(message, arguments);
        }

        public void LogWarning(string message, params object[] arguments)
        {
            _activityLogger.LogWarning(message, arguments);
        }

        public void LogError(string message, params object[] arguments)
        {
            _activityLogger.LogError(message, arguments);
        }

        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportInfo(summary, message, arguments);
        }

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportWarning(summary, message, arguments);
        }

        public void ReportError(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportError(summary, message, arguments);
        }
    }
}
