/*
 * Removes one tag name from each given resource, passes a wait in seconds to the service, and
 * returns one string per id. A success adds the resource id itself and a failure adds the error
 * message in its place, so callers can tell them apart only by content. With a single id, a
 * failure is rethrown as an AzureServiceException.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class RemoveAzureResourceTagCmdProcessor : CommandProcessorBase
    {
        private string[] _resourceIds;
        private string _tagName;
        /// <summary>
        /// This is 0 when WithWait is never called and is forwarded unchanged to RemoveTag.
        /// </summary>
        private int _waitSeconds;

        public RemoveAzureResourceTagCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public RemoveAzureResourceTagCmdProcessor WithResourceId(string[] resourceIds)
        {
            _resourceIds = resourceIds;
            return this;
        }

        public RemoveAzureResourceTagCmdProcessor WithTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public RemoveAzureResourceTagCmdProcessor WithWait(int waitSeconds)
        {
            _waitSeconds = waitSeconds;
            return this;
        }

        public IEnumerable<string> ProcessCmd()
        {
            // Despite the name, this list holds either ids or error messages, in input order.
            var deleteStatus = new List<string>();

            foreach (var resourceId in _resourceIds)
            {
                try
                {
                    AzureService.ResourceService.RemoveTag(resourceId, _tagName, _waitSeconds);
                    deleteStatus.Add(resourceId);
                }
                catch (Exception e)
                {
                    var errorMessage = "An error has occurred when trying to remove tag for resource with ID " +
                                       resourceId + ". " + e.GetType().FullName + ": " + e.Message;

                    // With exactly one id the error is thrown rather than listed, so a one-item
                    // result never contains a message.
                    if (_resourceIds.Length == 1)
                    {
                        throw new AzureServiceException(errorMessage);
                    }

                    deleteStatus.Add(errorMessage);
                }
            }

            return deleteStatus;
        }
    }
}
