/*
 * Two implementations of the vROps service ILogger. ActivityLogger forwards each log and report
 * call unchanged to the common Orchestrator activity logger built over the activity response, and
 * Execute uses it. NullActivityLogger discards everything; it is a single shared instance that
 * Design and Redesign use, because there is no response to write to at design time.
 */
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using ILogger = Evmeto.IntegrationLibrary.Vmware.Vrops.Service.ILogger;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    public class ActivityLogger : ILogger
    {
        private readonly IActivityLogger _logger;

        /// <summary>
        /// The wrapped logger is created here and never replaced; ActivityBase passes
        /// "Evmeto.Vmware.Vrops.IP" as baseStr together with the current response.
        /// </summary>
        public ActivityLogger(string baseStr, IActivityResponse response)
        {
            _logger = new Common.Integration.Activity.Log.ActivityLogger(baseStr, response);
        }

        /// <inheritdoc />
        public void LogInfo(string message, params object[] arguments)
        {
            _logger.LogInfo(message, arguments);
        }

        /// <inheritdoc />
        public void LogWarning(string message, params object[] arguments)
        {
            _logger.LogWarning(message, arguments);
        }

        /// <inheritdoc />
        public void LogError(string message, params object[] arguments)
        {
            _logger.LogError(message, arguments);
        }

        /// <inheritdoc />
        public void ReportInfo(string summary, string message, params object[] arguments)
        {
            _logger.ReportInfo(summary, message, arguments);
        }

        /// <inheritdoc />
        public void ReportWarning(string summary, string message, params object[] arguments)
        {
            _logger.ReportWarning(summary, message, arguments);
        }

        /// <inheritdoc />
        public void ReportError(string summary, string message, params object[] arguments)
        {
            _logger.ReportError(summary, message, arguments);
        }

        /// <summary>
        /// Exposes the wrapped common logger for code that needs the common interface rather than
        /// the vROps ILogger.
        /// </summary>
        public IActivityLogger InternalLogger => _logger;
    }

    public class NullActivityLogger : ILogger
    {
        /// <summary>
        /// The private constructor makes Instance the only way to obtain one, so every caller
        /// shares it.
        /// </summary>
        private NullActivityLogger() { }

        public static readonly ILogger Instance = new NullActivityLogger();

        /// <inheritdoc />
        public void LogInfo(string message, params object[] arguments)
        {
        }

        /// <inheritdoc />
        public void LogWarning(string message, params object[] arguments)
        {
        }

        /// <inheritdoc />
        public void LogError(string message, params object[] arguments)
        {
        }

        /// <inheritdoc />
        public void ReportInfo(string summary, string format, params object[] arguments)
        {
        }

        /// <inheritdoc />
        public void ReportWarning(string summary, string format, params object[] arguments)
        {
        }

        /// <inheritdoc />
        public void ReportError(string summary, string format, params object[] arguments)
        {
        }
    }
}
