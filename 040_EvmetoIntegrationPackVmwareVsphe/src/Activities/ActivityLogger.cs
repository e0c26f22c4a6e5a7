/*
 * Adapts the common activity logger to the service library's ILogger, so that VsphereService can
 * log into the activity response. ActivityLogger passes every call on unchanged to an inner logger
 * built from a prefix string and the response. NullActivityLogger is a stateless do-nothing
 * singleton for callers that need an ILogger but want no output.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    public class ActivityLogger : ILogger
    {
        private readonly IActivityLogger _logger;

        public ActivityLogger(string baseStr, IActivityResponse response)
        {
            // Fully qualified because this class has the same name as the common type it wraps.
            _logger = new Common.Integration.Activity.Log.ActivityLogger(baseStr, response);
        }

        #region Implementation of ILogger

        /// <summary>
        /// Arguments are passed on as they are, and formatting is left to the inner logger.
        /// </summary>
        public void LogInfo(string message, params object[] arguments)
        {
            _logger.LogInfo(message, arguments);
        }

        public void LogWarning(string message, params object[] arguments)
        {
			_logger.LogWarning(message, arguments);
        }

        public void LogError(string message, params object[] arguments)
        {
			_logger.LogError(message, arguments);
        }

        public void ReportInfo(string summary, string message, params object[] arguments)
        {
			_logger.ReportInfo(summary, message, arguments);
		}

        public void ReportWarning(string summary, string message, params object[] arguments)
        {
			_logger.ReportWarning(summary, message, arguments);
		}

        public void ReportError(string summary, string message, params object[] arguments)
        {
			_logger.ReportError(summary, message, arguments);
		}

		#endregion

		/// <summary>
		/// Exposes the inner activity logger for other services.
		/// </summary>
		public IActivityLogger InternalLogger => _logger;
	}

	/// <summary>
	/// Every method ignores its arguments. Use Instance, because the constructor is private.
	/// </summary>
	public class NullActivityLogger : ILogger
	{
		private NullActivityLogger()
		{
		}

		/// <summary>
		/// One shared instance is enough because the class holds no state.
		/// </summary>
		public static readonly ILogger Instance = new NullActivityLogger();

		public void LogInfo(string message, params object[] arguments)
		{
		}

		public void LogWarning(string message, params object[] arguments)
		{
		}

		public void LogError(string message, params object[] arguments)
		{
		}

		public void ReportInfo(string summary, string format, params object[] arguments)
		{
		}

		public void ReportWarning(string summary, string format, params object[] arguments)
		{
		}

		public void ReportError(string summary, string format, params object[] arguments)
		{
		}
	}
}
