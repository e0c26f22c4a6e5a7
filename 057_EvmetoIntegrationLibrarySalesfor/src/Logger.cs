/*
 * Adapts an activity logger to the ILogger interface, escaping curly braces in every message and
 * summary before passing it on. It can wrap an existing IActivityLogger or build an ActivityLogger
 * from a response and a context name.
 */
using System;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common
{
    /// <summary>
    /// Dispatches log message via specified underlying logger    
    /// </summary>
    public class Logger : ILogger
    {
        private readonly IActivityLogger _activityLogger;
        
        public Logger(IActivityLogger logger)
        {
            _activityLogger = logger;
        }

        /// <summary>
        /// Creates its own ActivityLogger from the response and context name, for callers that have
        /// no activity logger to pass in.
        /// </summary>
        public Logger(IActivityResponse response, string loggerContext)
        {
            _activityLogger = new ActivityLogger(loggerContext, response);
        }

        #region ILogger Members

        public void LogInfo(string message, params object[] arguments)
        {
            // Only the message text is escaped; the arguments array is passed on untouched, and
            // the Report methods below do the same.
            _activityLogger.LogInfo(Escape(message), arguments);
        }

        public void LogWarning(string message, params object[] arguments)
        {
            _activityLogger.LogWarning(Escape(message), arguments);
        }

        public void LogError(string message, params object[] arguments)
        {
            _activityLogger.LogError(Escape(message), arguments);
        }

        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportInfo(Escape(summary), Escape(message), arguments);
        }

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportWarning(Escape(summary), Escape(message), arguments);
        }

        public void ReportError(string summary, string message, params object[] arguments)
        {
            _activityLogger.ReportError(Escape(summary), Escape(message), arguments);
        }
        #endregion

        /// <summary>
        /// Orch curses the log diff messages so that '{' is escaped via '{{'.
        /// Reapply this for use with logger. 
        /// </summary>
        private static string Escape(string str)
        {
            // Doubles each brace, so "Id {5}" becomes "Id {{5}}". Opening braces are replaced
            // first, and the closing-brace replacement does not change them. A null string throws
            // NullReferenceException here.
            return str.Replace("{", "{{").Replace("}", "}}");
        }
    }

}
