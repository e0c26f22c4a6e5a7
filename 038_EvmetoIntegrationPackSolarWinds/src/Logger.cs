/*
 * Adapts the platform activity logger to the service library's ILogger, forwarding every call with
 * its arguments unchanged. It can wrap an existing activity logger or build one from a context
 * name and the activity response.
 */
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds
{
    public class Logger : ILogger
    {
        private readonly IActivityLogger _activityLogger;

        public Logger(IActivityLogger logger)
        {
            _activityLogger = logger;
        }
        
        /// <summary>
        /// Builds its own ActivityLogger from loggerContext and this response.
        /// </summary>
        public Logger(IActivityResponse response, string loggerContext)
        {
            _activityLogger = new ActivityLogger(loggerContext, response);
        }

        #region ILogger Members

        /// <summary>
        /// The Log methods pass only a message and its format arguments.
        /// </summary>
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

        /// <summary>
        /// The Report methods also pass a summary alongside the message.
        /// </summary>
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

        #endregion
    }
}
