/*
 * Runs the lookup behind Get-AzureKaResource inside the processor AppDomain. The cmdlet configures
 * it through chained With calls that create the Azure service and store the IDs, tag criteria and
 * filters in fields, and then calls ProcessCmd with the parameter set name. That name picks one of
 * four ResourceService queries: by ID, by tag name, by tag name and value, or by a filter string
 * built from the filter objects. The resources found are mapped to PSObjects using
 * AzureResourceInfo.Fields, and any failure comes back as a single AzureServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class GetAzureResourceCmdProcessor : CommandProcessorBase
    {
        #region Fields

        /// <summary>
        /// Each of these fields is set only by its With method, and the query chosen in
        /// GetResources decides which of them is read.
        /// </summary>
        private string _tagName;
        private string[] _resourceIds;
        private string _tagValue;
        private PSObject[] _filters;

        #endregion

        #region Public Methods

        /// <summary>
        /// Must be called before ProcessCmd, because it creates the AzureService that every query
        /// uses.
        /// </summary>
        public GetAzureResourceCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public GetAzureResourceCmdProcessor WithResourceId(string[] resourceIds)
        {
            _resourceIds = resourceIds;
            return this;
        }

        public GetAzureResourceCmdProcessor WithTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public GetAzureResourceCmdProcessor WithTagValue(string tagValue)
        {
            _tagValue = tagValue;
            return this;
        }

        public GetAzureResourceCmdProcessor WithFilters(PSObject[] filters)
        {
            _filters = filters;
            return this;
        }

        /// <summary>
        /// Both queries and mapping run inside the try, so any failure, including a query whose
        /// fields were never set, becomes an AzureServiceException. Only the original type name and
        /// message survive in the text, for example "... System.ArgumentException: bad id", because
        /// the exception is not attached as an inner exception.
        /// </summary>
        public IEnumerable<PSObject> ProcessCmd(string paramSetName)
        {
            try
            {
                // ToList in the helpers forces the results to be read here, inside this domain and
                // inside the try, rather than later by the cmdlet.
                return GetPsObjects(GetResources(paramSetName));
            }
            catch (Exception e)
            {
                throw new AzureServiceException($"An error has occurred when trying to retrieve resources. {e.GetType().FullName}: {e.Message}");
            }
        }
        #endregion

        #region Private Methods

        private IEnumerable<IAzureResource> GetResources(string paramSetName)
        {
            switch (paramSetName)
            {
                case "GetById":
                    return GetResourceById();
                case "GetByTagName":
                    return GetResourcesByTagName();
                case "GetByTagNameAndValue":
                    return GetResourcesByTagNameAndValue();
                // Any other name, including "Default" and null, runs the filtered listing, so an
                // unknown set name lists resources rather than failing.
                default:
                    return GetResources();
            }
        }

        private IEnumerable<IAzureResource> GetResourceById()
        {
            // Makes one GetResource call per ID, in array order, and materializes the results so
            // they are fetched before leaving this method.
            return _resourceIds.Select(id => AzureService.ResourceService.GetResource(id)).ToList();
        }

        private IEnumerable<IAzureResource> GetResourcesByTagName()
        {
            return AzureService.ResourceService.GetResourcesByTag(_tagName);
        }

        private IEnumerable<IAzureResource> GetResourcesByTagNameAndValue()
        {
            return AzureService.ResourceService.GetResourcesByTag(_tagName, _tagValue);
        }

        private IEnumerable<IAzureResource> GetResources()
        {
            var filter = BuildFilters(_filters);
            return AzureService.ResourceService.GetResources(filter);
        }

        private static string BuildFilters(PSObject[] filters)
        {
            // The converter is built around the resource field list, so filters can only refer to
            // fields that AzureResourceInfo knows about.
            var filterConverter = new FilterConverter(AzureResourceInfo.Fields);

            var fieldFilters = filterConverter.Convert(filters);
            // The converted field filters are combined into one filter string for
            // ResourceService.GetResources.
            var filter = ResourceFilterBuilder.Build(fieldFilters);

            return filter;
        }

        private static IEnumerable<PSObject> GetPsObjects(IEnumerable<IAzureResource> resources)
        {
            // Calling ToList produces a concrete list, so the PSObjects are all built here before
            // ProcessCmd returns them across the domain boundary.
            return resources.Select(ToPsObject).ToList();
        }

        private static PSObject ToPsObject(IAzureResource resource)
        {
            // Properties are read from the resource's runtime type, so fields that the concrete
            // class exposes are filled even when IAzureResource does not declare them.
            return ToPsObject(resource, AzureResourceInfo.Fields);
        }
        #endregion
    }
}
