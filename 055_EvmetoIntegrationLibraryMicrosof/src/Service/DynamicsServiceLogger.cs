/*
 * Forwards messages to the injected logger and turns caught exceptions into logged
 * DynamicsServiceException instances.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class DynamicsServiceLogger
    {
        private readonly ILogger _logger;

        public DynamicsServiceLogger(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Logs only info, not ex; the exception is returned, not thrown, so the caller must throw
        /// it.
        /// </summary>
        public DynamicsServiceException ReportEx(System.Exception ex, string info)
        {
            _logger.LogError(info);
            return new DynamicsServiceException(info, ex);
        }

        public void LogInfo(string info)
        {
            _logger.LogInfo(info);
        }
    }
}
