/*
 * Moves a set of resources into another resource group in one service call and returns the strings
 * that call reports. WithServiceConfig must run before ProcessCmd; the ids and target group come
 * from the other builder methods. Unlike the remove and tag processors, which record failures per
 * id, any failure here is rethrown as a single AzureServiceException with the inner type and
 * message.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class MoveAzureResourceCmdProcessor : CommandProcessorBase
    {
        private string[] _resourceIds;
        private string _newResourceGroupId;

        public MoveAzureResourceCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public MoveAzureResourceCmdProcessor WithResourceId(string[] resourceIds)
        {
            _resourceIds = resourceIds;
            return this;
        }

        public MoveAzureResourceCmdProcessor WithNewResourceGroupId(string newResourceGroupId)
        {
            _newResourceGroupId = newResourceGroupId;
            return this;
        }

        public IList<string> ProcessCmd()
        {
            try
            {
                return AzureService.ResourceService.MoveResources(_resourceIds, _newResourceGroupId);
            }
            catch (Exception e)
            {
                throw new AzureServiceException("An error has occurred when trying to move the resource. " + e.GetType().FullName + ": " + e.Message);
            }
        }
    }
}
