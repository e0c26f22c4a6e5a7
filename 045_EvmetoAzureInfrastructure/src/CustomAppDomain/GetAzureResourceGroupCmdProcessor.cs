/*
 * Retrieves Azure resource groups and turns each one into a PSObject. A caller configures the
 * processor fluently: WithServiceConfig passes the config to the base class's CreateAzureService
 * and must run before ProcessCmd, because every lookup reads AzureService. WithName, WithTagName
 * and WithTagValue store the filters, and ProcessCmd chooses a lookup by parameter-set name. Any
 * exception is rethrown as an AzureServiceException whose message keeps the original type name and
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class GetAzureResourceGroupCmdProcessor : CommandProcessorBase
    {
        private string _tagName;
        private string _name;
        private string _tagValue;

        public GetAzureResourceGroupCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public GetAzureResourceGroupCmdProcessor WithName(string name)
        {
            _name = name;
            return this;
        }

        public GetAzureResourceGroupCmdProcessor WithTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public GetAzureResourceGroupCmdProcessor WithTagValue(string tagValue)
        {
            _tagValue = tagValue;
            return this;
        }

        public IEnumerable<PSObject> ProcessCmd(string paramSetName)
        {
            try
            {
                // GetPsObjects ends with ToList, so the whole sequence is enumerated inside the
                // try, and conversion failures are wrapped too instead of surfacing later while
                // the caller enumerates.
                return GetPsObjects(GetResourceGroups(paramSetName));
            }
            catch (Exception e)
            {
                throw new AzureServiceException("An error has occurred when trying to retrieve resource groups. " + e.GetType().FullName + ": " + e.Message);
            }
        }

        private IEnumerable<IAzureResourceGroup> GetResourceGroups(string paramSetName)
        {
            // A null or unknown set name goes to the default branch; for example ParamSet.Default
            // returns every group.
            switch (paramSetName)
            {
                case Common.Strings.ParamSet.GetByName:
                    return GetByName();
                case Common.Strings.ParamSet.GetByTagName:
                    return GetByTagName();
                case Common.Strings.ParamSet.GetByTagNameAndValue:
                    return GetByTagNameAndValue();
                default:
                    return GetAll();
            }
        }

        private IEnumerable<IAzureResourceGroup> GetAll()
        {
            return AzureService.ResourceService.GetResourceGroups();
        }

        private IEnumerable<IAzureResourceGroup> GetByName()
        {
            var resourceGroup = AzureService.ResourceService.GetResourceGroup(_name);
            // The single group goes into a one-element list so that every branch returns the same
            // sequence type.
            return new List<IAzureResourceGroup> { resourceGroup };
        }

        private IEnumerable<IAzureResourceGroup> GetByTagName()
        {
            return AzureService.ResourceService.GetResourceGroupsByTag(_tagName);
        }

        private IEnumerable<IAzureResourceGroup> GetByTagNameAndValue()
        {
            // This is the same service call as GetByTagName, with the tag value as an extra
            // filter.
            return AzureService.ResourceService.GetResourceGroupsByTag(_tagName, _tagValue);
        }

        private static IEnumerable<PSObject> GetPsObjects(IEnumerable<IAzureResourceGroup> resourceGroups)
        {
            return resourceGroups.Select(ToPsObject).ToList();
        }

        private static PSObject ToPsObject(IAzureResourceGroup resourceGroup)
        {
            // This delegates to the base-class overload with the field list of
            // AzureResourceGroupInfo; as a method group it can be passed straight to Select.
            return ToPsObject(resourceGroup, AzureResourceGroupInfo.Fields, null);
        }
    }
}
