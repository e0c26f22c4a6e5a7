/*
 * Forwards info to the wrapped ILogger. ReportEx logs the message as an error and returns, without
 * throwing, a SolarWindsServiceException that wraps the original, so callers must throw it
 * themselves.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;
using System;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    public class SolarWindsServiceLogger
    {
        private readonly ILogger _logger;

        public SolarWindsServiceLogger(ILogger logger)
        {
            this._logger = logger;
        }

        public SolarWindsServiceException ReportEx(Exception ex, string info)
        {
            _logger.LogError(info);
            return new SolarWindsServiceException(info, ex);
        }

        public void LogInfo(string info)
        {
            _logger.LogInfo(info);
        }
    }
}
