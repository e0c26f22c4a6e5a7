/*
 * Sets a tag name and value on each given resource through the resource service, passing a wait in
 * seconds, and returns one string per id in input order. A success adds the resource id and a
 * failure adds the error message, so the result mixes both kinds of string. With one id a failure
 * is rethrown as an AzureServiceException; with several ids the loop continues past failures.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class SetAzureResourceTagCmdProcessor : CommandProcessorBase
    {
        private string _tagName;
        private string[] _resourceIds;
        private string _tagValue;
        /// <summary>
        /// This stays 0 unless WithWait is called and is forwarded unchanged to SetTag.
        /// </summary>
        private int _waitSeconds;

        public SetAzureResourceTagCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public SetAzureResourceTagCmdProcessor WithResourceId(string[] resourceIds)
        {
            _resourceIds = resourceIds;
            return this;
        }

        public SetAzureResourceTagCmdProcessor WithTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public SetAzureResourceTagCmdProcessor WithTagValue(string tagValue)
        {
            _tagValue = tagValue;
            return this;
        }

        public SetAzureResourceTagCmdProcessor WithWait(int waitSeconds)
        {
            _waitSeconds = waitSeconds;
            return this;
        }

        public IEnumerable<string> ProcessCmd()
        {
            var deleteStatus = new List<string>();

            foreach (var resourceId in _resourceIds)
            {
                try
                {
                    AzureService.ResourceService.SetTag(resourceId, _tagName, _tagValue, _waitSeconds);
                    deleteStatus.Add(resourceId);
                }
                catch (Exception e)
                {
                    var errorMessage = "An error has occurred when trying to set tag for resource with ID " +
                                       resourceId + ". " + e.GetType().FullName + ": " + e.Message;

                    // For example, ids {x, y} where x fails returns x's error message followed by
                    // "y", while ids {x} with x failing throws instead.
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
