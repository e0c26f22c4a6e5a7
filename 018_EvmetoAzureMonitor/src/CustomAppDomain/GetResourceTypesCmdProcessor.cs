/*
 * Lists the resource types known to Azure as strings. Unlike the alert processors, it keeps the
 * config itself and builds a fresh AzureService on each ProcessCmd call, then reads the resource
 * service's type list.
 */
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Common.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    public class GetResourceTypesCmdProcessor : CommandProcessorBase
    {
        /// <summary>
        /// Stored instead of being passed to CreateAlertService, because this processor uses the
        /// resource service, not the alert service.
        /// </summary>
        private AzureServiceConfig _serviceConfig;

        public GetResourceTypesCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            _serviceConfig = serviceConfig;
            return this;
        }

        public List<string> ProcessCmd()
        {
            try
            {
                // Construction happens inside the try, so a failure creating the service is
                // reported the same way as a failure listing types.
                return new AzureService(_serviceConfig)
                    .ResourceService
                    .ResourceTypes
                    .Select(rt => (string)rt)
                    .ToList();
            }
            catch (Exception ex)
            {
                throw new AzureServiceException("An error occurred when retrieving resource types. " + ex.GetType().FullName + ": " + ex.Message);
            }
        }
    }
}
