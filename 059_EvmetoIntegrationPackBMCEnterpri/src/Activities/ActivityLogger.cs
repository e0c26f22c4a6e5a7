/*
 * Adapts an activity response to the logger interface. Every message gets a fixed prefix, and log
 * lines and report events go to the matching response methods. Reset can swap the response, and a
 * null response turns every call into a no-op.
 */
using System.Globalization;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    public class ActivityLogger : IActivityLogger
    {
        private const string LogPrefix = "[BEM]";
        
        /// <summary>
        /// Not readonly because Reset rebinds it; null is allowed and silences all output.
        /// </summary>
        private IActivityResponse _response;

        public ActivityLogger(IActivityResponse response)
        {
            _response = response;
        }

        public void Reset(IActivityResponse response)
        {
            _response = response;
        }

        public void LogInfo(string message, params object[] args)
        {
            if (_response != null)
            {
                _response.LogInfoMessage(FormatLogMessage(message, args));
            }
        }

        public void LogWarning(string message, params object[] args)
        {
            if (_response != null)
            {
                _response.LogWarningMessage(FormatLogMessage(message, args));
            }
        }

        public void LogError(string message, params object[] args)
        {
            if (_response != null)
            {
                _response.LogErrorMessage(FormatLogMessage(message, args));
            }
        }

        public void ReportInfo(string summary, string details)
        {
            if (_response != null)
            {
                _response.ReportInfoEvent(FormatLogMessage(summary), details);
            }
        }

        public void ReportWarning(string summary, string details)
        {

            if (_response != null)
            {
                _response.ReportWarningEvent(FormatLogMessage(summary), details);
            }

        }

        public void ReportError(string summary, string details)
        {
            if (_response != null)
            {
                _response.ReportErrorEvent(FormatLogMessage(summary), details);
            }
        }

        /// <summary>
        /// Log messages are format strings, so literal braces must be escaped or passed as
        /// arguments; for example ("{0} failed", "X") yields "[BEM] X failed".
        /// </summary>
        private static string FormatLogMessage(string message, params object[] args)
        {
            var m = string.Format(CultureInfo.InvariantCulture, message, args);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", LogPrefix, m);
        }

        /// <summary>
        /// Report summaries use this overload and are not run through formatting, so any braces in
        /// them are kept as written.
        /// </summary>
        private static string FormatLogMessage(string message)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", LogPrefix, message);
        }
    }
}
