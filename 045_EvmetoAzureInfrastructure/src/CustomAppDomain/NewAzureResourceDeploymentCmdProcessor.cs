/*
 * Deploys a template to a resource group and returns the outcome as a PSObject. The builder
 * methods store the deployment name, location, resource group, template text and a parameter
 * hashtable, and WithServiceConfig must run before ProcessCmd. ProcessCmd parses the template once
 * and uses its parameter definitions to build the parameters from the hashtable and location. It
 * then sends the raw template text with those parameters to the deployment service and shapes the
 * result using the parsed template.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Command;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public class NewAzureResourceDeploymentCmdProcessor : CommandProcessorBase
    {
        private string _location;
        private string _deploymentName;
        private string _resourceGroup;
        private string _template;
        private Hashtable _parameters;

        public NewAzureResourceDeploymentCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAzureService(serviceConfig);
            return this;
        }

        public NewAzureResourceDeploymentCmdProcessor WithDeploymentName(string deploymentName)
        {
            _deploymentName = deploymentName;
            return this;
        }

        public NewAzureResourceDeploymentCmdProcessor WithLocation(string location)
        {
            _location = location;
            return this;
        }

        public NewAzureResourceDeploymentCmdProcessor WithResourceGroup(string resourceGroup)
        {
            _resourceGroup = resourceGroup;
            return this;
        }

        public NewAzureResourceDeploymentCmdProcessor WithTemplate(string template)
        {
            _template = template;
            return this;
        }

        public NewAzureResourceDeploymentCmdProcessor WithParameters(Hashtable parameters)
        {
            _parameters = parameters;
            return this;
        }

        public PSObject ProcessCmd()
        {
            try
            {
                // Parsing happens inside the try, so a malformed template surfaces as an
                // AzureServiceException, the same as a deployment failure.
                var parsedTemplate = new AzureTemplate(_template);
                var templateParams = parsedTemplate.ParametersJson.Build(_parameters, _location);
                
                // The deployment receives the unparsed _template string; parsedTemplate is reused
                // only to shape the returned object.
                return AzureService.DeploymentService.DeployTemplate(_deploymentName, _resourceGroup, _template, templateParams).ToPsObject(parsedTemplate);
            }
            catch (Exception e)
            {
                throw new AzureServiceException("An error has occurred when trying to create the new deployment. " + e.GetType().FullName + ": " + e.Message);
            }
        }
    }
}
