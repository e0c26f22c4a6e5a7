/*
 * Wraps an IPsGateway and logs before and after each request or script when a logger was supplied.
 * GetFirstResult reduces a request's response to its first object, with null meaning not found.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using System;
using System.Linq;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class PsGateway
    {
        private readonly IPsGateway _psGateway;
        private readonly IActivityLogger _logger;

        public PsGateway(IPsGateway psGateway, IActivityLogger logger)
        {
            _psGateway = psGateway;
            _logger = logger;
        }
        
        public PsResponse ExecuteRequest(PsRequest request)
        {
            LogInfo("Executing PowerShell gateway request: {0}.", request);
            var response = _psGateway.Execute(request);
            LogInfo("Finished executing PowerShell gateway request.");

            return response;
        }

        public PsResponse ExecuteScript(string script)
        {
            LogInfo("Executing PowerShell script: {0}.", script);
            var response = _psGateway.ExecuteScript(script);
            LogInfo("Finished executing PowerShell script.");
            return response;
        }

		/// <summary>
		/// Returns null when the response or its Result is null or empty. It also returns null when
		/// a PsGatewayException message contains "object does not exist" in any letter case, and it
		/// rethrows every other PsGatewayException.
		/// </summary>
		public System.Management.Automation.PSObject GetFirstResult(PsRequest request)
		{
            try
            {
                var response = ExecuteRequest(request);
                return (response != null && response.Result != null && response.Result.Count > 0) ? response.Result.ElementAt(0) : null;
            }
            catch (PsGatewayException ex)
            {
                if (ex.Message.ToLower().Contains("object does not exist"))
                {
                    return null;
                }
                else
                {
                    throw;
                }
            }            
        }

        /// <summary>
        /// The logger is optional; with a null logger, logging does nothing.
        /// </summary>
        private void LogInfo(string format, params object[] arguments)
        {
            if (_logger != null)
            {
                _logger.LogInfo(format, arguments);
            }
        }
        
    }
}
