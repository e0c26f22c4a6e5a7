/*
 * Deletes resources one id at a time and returns one PSObject per id describing the outcome. With
 * a single id, a failure is rethrown as an AzureServiceException. With several ids, each failure
 * becomes a DeleteResourceResult marked Failed that carries the message, and the loop continues,
 * so one bad id does not stop the rest. WithServiceConfig must run before ProcessCmd.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class RemoveAzureResourceCmdProcessor : CommandProcessorBase
    {
        private string[] _resourceIds;
        private string _apiVersion;

        public RemoveAzureResourceCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public RemoveAzureResourceCmdProcessor WithResourceId(string[] resourceIds)
        {
            _resourceIds = resourceIds;
            return this;
        }

        public RemoveAzureResourceCmdProcessor WithApiVersion(string apiVersion)
        {
            _apiVersion = apiVersion;
            return this;
        }

        public IEnumerable<PSObject> ProcessCmd()
        {
            var deleteStatus = new List<PSObject>();

            foreach (var resourceId in _resourceIds)
            {
                try
                {
                    var result = AzureService.ResourceService.DeleteResource(resourceId, _apiVersion);
                    deleteStatus.Add(ToPsObject(result));
                }
                catch (Exception e)
                {
                    var errorMessage = "An error has occurred when trying to remove resource with ID " + resourceId + ". " +
                                       e.GetType().FullName + ": " + e.Message;

                    // For example, ids {a} with a failing throws, while ids {a, b} with a failing
                    // yields a Failed entry for a followed by b's normal result.
                    if (_resourceIds.Length == 1)
                    {
                        throw new AzureServiceException(errorMessage);
                    }

                    var errorResult = new DeleteResourceResult(resourceId)
                    {
                        DeleteStatus = DeleteResourceResult.Status.Failed,
                        Error = errorMessage
                    };
                    deleteStatus.Add(ToPsObject(errorResult));
                }
            }

            // Entries follow input order, and an empty id array returns an empty list without
            // calling the service.
            return deleteStatus;
        }

        private static PSObject ToPsObject(DeleteResourceResult result)
        {
            return ToPsObject(result, RemoveResourceResult.Fields, null);
        }
    }
}
