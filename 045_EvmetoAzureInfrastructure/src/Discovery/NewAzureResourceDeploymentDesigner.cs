/*
 * Designs the "new resource deployment" activity as a chain of dependent discoveries. First comes
 * the template source, then either a deployment in a resource group or a file in the configured
 * folder, then location and resource group. It ends with static parameters, one dynamic parameter
 * per template parameter, and outputs taken from the template's outputs. Each discovery reads the
 * current selection through GetSelection, which drops a selection when one of its dependencies
 * changed, and then re-offers the choices. If no template can be resolved yet, design stops after
 * the template discoveries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Common.Strings;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class NewAzureResourceDeploymentDesigner : AzureActivityDesigner
    {
        /// <summary>
        /// Shared read-only list of the template source options offered in the "Template Source"
        /// discovery.
        /// </summary>
        private static readonly IList<string> TemplateSources = TemplateSourceOptions.List;

        public NewAzureResourceDeploymentDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context,
            provider)
        {
        }

        public override void DesignActivity()
        {
            // Everything after this depends on the template's parameters and outputs, so nothing
            // else is designed until a template is resolved.
            var template = DesignTemplateSelection();

            if (template == null)
            {
                return;
            }

            // Location is designed before the resource group because the resource group list is
            // filtered by location, and the resource group selection is discarded whenever
            // Location changes.
            var location = DesignLocation();
            var resourceGroup = DesignResourceGroup(location);

            DesignStaticParams();
            DesignDynamicParams(template, location, resourceGroup);
            DesignOutputs(template);
        }

        private void DesignOutputs(IAzureTemplate template)
        {
            // DeploymentId is always the first output, whatever the template declares.
            Context.AddOutput("DeploymentId")
                .WithDataType(typeof(string));

            foreach (AzureTemplateOutput output in template.Outputs)
            {
                // Template outputs cannot be secure strings. However, if we have
                // SecureString or SecureObject parameter types, we don't actually
                // want to set them to outputs since that'd ruin the security
                // properties. Prevent them from being added.
                if (output.Type == AzureTemplateDataType.SecureString || 
                    output.Type == AzureTemplateDataType.SecureObject)
                {
                    continue;
                }
                
                Context.AddOutput(output.Name)
                    .WithDataType(GetDynamicOutputType((string) output.Type));
            }
        }

        private IAzureTemplate DesignTemplateSelection()
        {
            // Template Source =
            // Azure Deployment
            //    Deployment Resource Group =
            //    Deployment =
            // Local File
            //    Template Folder =
            //    Template File =

            var source = DesignTemplateSource();

            // With no source chosen, only the source discovery has been added, and the caller
            // stops designing.
            if (source.IsNullOrEmpty())
            {
                return null;
            }

            IAzureTemplate template;

            // Only these two literal values are handled; any other stored source throws rather
            // than silently producing no template.
            switch (source)
            {
                case "Azure Deployment":
                    template = DesignAzureDeploymentTemplateSelection();
                    break;

                case "Local File":
                    template = DesignLocalFileTemplateSelection();
                    break;

                default:
                    throw ExceptionFactory.InvalidOptionEx("Template Source", source);
            }

            return template;
        }

        private string DesignTemplateSource()
        {
            // When no property is reported as changed, the stored source is removed first.
            // GetSelection then reads nothing, and the method returns null after offering the
            // list.
            ClearOldDiscovery("Template Source");

            var templateSourceBuilder = Context.AddDiscovery("Template Source")
                .WithValues(TemplateSources);

            var selectedTemplateSource = Context.GetSelection("Template Source");

            if (selectedTemplateSource.IsNullOrEmpty())
            {
                return null;
            }

            // The current value is set on the discovery only after it has been checked as
            // non-empty.
            templateSourceBuilder.WithValue(selectedTemplateSource);

            return selectedTemplateSource;
        }

        private IAzureTemplate DesignAzureDeploymentTemplateSelection()
        {
            var deploymentResourceGroup = DesignDeploymentResourceGroup();

            if (deploymentResourceGroup.IsNullOrEmpty())
            {
                return null;
            }

            // Materialized once so the same list supplies both the discovery choices and the
            // lookup of the chosen deployment.
            var deployments = Provider.GetDeployments(deploymentResourceGroup).ToList();

            var selectedDeploymentName = DesignDeployment(deployments);

            if (selectedDeploymentName.IsNullOrEmpty())
            {
                return null;
            }

            // First throws InvalidOperationException if the stored name is not among the
            // deployments now listed for that resource group.
            return deployments.First(d => d.Name == selectedDeploymentName).Template;
        }

        private string DesignDeploymentResourceGroup()
        {
            // The stored group is discarded when Template Source changes, so switching sources
            // forces a fresh pick.
            var selectedDeploymentResourceGroup = Context.GetSelection("Deployment Resource Group",
                "Template Source");

            Context.AddDiscovery("Deployment Resource Group")
                .WithValues(GetResourceGroups())
                .WithValue(selectedDeploymentResourceGroup)
                .IsOptional(true);

            return selectedDeploymentResourceGroup;
        }

        private string DesignDeployment(IEnumerable<IAzureDeployment> deployments)
        {
            var dependencies = new List<string>
            {
                "Template Source",
                "Deployment Resource Group"
            };

            var deploymentNames = deployments.Select(d => d.Name);
            // The selection is dropped if either the template source or the deployment resource
            // group changed, since the old deployment name may not exist in the new group.
            var selectedTemplateDeployment = Context.GetSelection("Deployment", dependencies);

            Context.AddDiscovery("Deployment")
                .WithValues(deploymentNames)
                .WithValue(selectedTemplateDeployment)
                .IsOptional(true);

            return selectedTemplateDeployment;
        }

        private IAzureTemplate DesignLocalFileTemplateSelection()
        {
            // The folder comes from the required "Template Folder" configuration value in the
            // context properties, not from a discovery.
            var selectedFolder = GetLocalTemplateFolder();

            var selectedFile = DesignTemplateFile(selectedFolder);

            if (selectedFile.IsNullOrEmpty())
            {
                return null;
            }

            // The file is read through the provider, which validates both arguments and that the
            // folder exists before reading.
            return new AzureTemplate(Provider.GetTemplateJson(selectedFolder, selectedFile));
        }

        private string DesignLocation()
        {
            var availableLocations = Provider.GetLocations();

            // Location has no dependencies, so its selection is kept across changes to other
            // properties.
            var selectedLocation = Context.GetSelection("Location");

            Context.AddDiscovery("Location")
                .WithValues(availableLocations)
                .WithValue(selectedLocation)
                .IsOptional(true);

            return selectedLocation;
        }

        private string DesignResourceGroup(string location)
        {
            // A discovered resource group is used only when a location is chosen and a group is
            // selected. Otherwise a mandatory ResourceGroup parameter is added for the user to
            // fill in.
            if (location.IsNotNullOrEmpty())
            {
                var selectedResourceGroup = DesignResourceGroupDiscovery(location);

                if (selectedResourceGroup.IsNotNullOrEmpty())
                {
                    return selectedResourceGroup;
                }
            }

            // When a location is set but no group is selected yet, both the discovery and this
            // parameter end up in the design.
            Context.AddParameter("ResourceGroup")
                .WithDisplayName("Resource Group")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            return null;
        }

        private IEnumerable<string> GetResourceGroups(string location = null)
        {
            // A null or empty location means all resource groups; otherwise only those in that
            // location.
            return location.IsNullOrEmpty() ? Provider.GetResourceGroups() : Provider.GetResourceGroups(location);
        }

        private string DesignResourceGroupDiscovery(string location)
        {
            // Depends on Location, so changing the location clears a group that may not exist
            // there.
            var selectedResourceGroup = Context.GetSelection("Resource Group",
                "Location");

            Context.AddDiscovery("Resource Group")
                .WithValues(GetResourceGroups(location))
                .WithValue(selectedResourceGroup)
                .IsOptional(true);

            return selectedResourceGroup;
        }

        private string DesignTemplateFile(string templateFolder)
        {
            var options = GetFiles(templateFolder);

            // The file selection depends on Template Source, so switching sources forgets the
            // previously chosen file.
            var selectedTemplateFile = Context.GetSelection("Template File",
                "Template Source");

            Context.AddDiscovery("Template File")
                .WithValues(options)
                .WithValue(selectedTemplateFile)
                .IsOptional(true);

            return selectedTemplateFile;
        }

        private static IEnumerable<string> GetFiles(string folder)
        {
            var directory = new DirectoryInfo(folder);
            // Lists only the file names directly in the folder, without subfolders.
            // DirectoryInfo.EnumerateFiles throws DirectoryNotFoundException if the folder is
            // missing.
            return directory.EnumerateFiles().Select(f => f.Name);
        }

        private string GetLocalTemplateFolder()
        {
            return ConfigHelper.RequiredConfigValue("Template Folder", Context.Properties);
        }

        private void DesignStaticParams()
        {
            // Connection and DeploymentName are always present and mandatory. The finalizer binds
            // them to command parameters with the same ids.
            Context.AddParameter("Connection")
                .WithDataType(typeof(System.Collections.Hashtable))
                .IsMandatory(true);

            Context.AddParameter("DeploymentName")
                .WithDisplayName("Deployment Name")
                .WithDataType(typeof(string))
                .IsMandatory(true);
        }

        private void DesignDynamicParams(IAzureTemplate template, string location, string resourceGroup)
        {
            foreach (AzureTemplateParameter templateParam in template.Parameters)
            {
                // If we have the location and there is a location param in the
                // template, don't add the param that the user cannot edit. This
                // will be set for them by the activity.
                if (templateParam.IsLocation && location.IsNotNullOrEmpty())
                {
                    continue;
                }
                
                // Each template parameter becomes a dynamic parameter named exactly as in the
                // template, typed by GetDynamicInputType.
                var parameter = Context.AddParameter(templateParam.Name)
                    .WithDataType(GetDynamicInputType((string) templateParam.Type))
                    .IsDynamic(true);

                // A parameter without a default must be supplied; one with a default is optional
                // and pre-filled.
                if (templateParam.DefaultValue.IsNullOrEmpty())
                {
                    parameter.IsMandatory(true);
                }
                else
                {
                    parameter.WithDefaultValue(templateParam.DefaultValue);
                }

                if (!templateParam.Description.IsNullOrEmpty())
                {
                    parameter.WithDescription(templateParam.Description);
                }

                // A null result means no choice list, so the parameter stays free-form.
                var options = GetParameterOptions(templateParam, location, resourceGroup);

                if (options != null)
                {
                    parameter.WithValues(options);
                }

                // Only SecureString parameters are flagged secure here.
                if (templateParam.Type == AzureTemplateDataType.SecureString)
                {
                    parameter.IsSecure(true);
                }
            }
        }

        /// <summary>
        /// Maps a template type string to an input type. Int gives int, Bool gives bool, and every
        /// other type, such as object or array, is entered as a string.
        /// </summary>
        private static Type GetDynamicInputType(string templateDataType)
        {
            Type result = typeof(string);

            if ((AzureTemplateDataType) templateDataType == AzureTemplateDataType.Int)
            {
                return typeof(int);
            }

            if ((AzureTemplateDataType) templateDataType == AzureTemplateDataType.Bool)
            {
                return typeof(bool);
            }

            return result;
        }

        /// <summary>
        /// Maps a template type string to an output type. String, Int and Bool map to their CLR
        /// types; anything else becomes object.
        /// </summary>
        private static Type GetDynamicOutputType(string templateDataType)
        {
            Type result = typeof(object);

            if ((AzureTemplateDataType) templateDataType == AzureTemplateDataType.String)
            {
                return typeof(string);
            }

            if ((AzureTemplateDataType) templateDataType == AzureTemplateDataType.Int)
            {
                return typeof(int);
            }

            if ((AzureTemplateDataType) templateDataType == AzureTemplateDataType.Bool)
            {
                return typeof(bool);
            }

            return result;
        }

        private IEnumerable<object> GetParameterOptions(AzureTemplateParameter parameter, string location, string resourceGroup)
        {
            // Allowed values from the template take precedence and are offered even when no
            // location or resource group is chosen.
            if (parameter.HasAllowedValues)
            {
                return parameter.AllowedValues;
            }

            // Data source lookups need both a location and a resource group; without either, no
            // options are offered.
            if (location.IsNullOrEmpty())
            {
                return null;
            }

            if (resourceGroup.IsNullOrEmpty())
            {
                return null;
            }

            if (!parameter.HasDataSource)
            {
                return null;
            }

            // Filters are applied to the parameter's own Datasource object before the query, and
            // only for filters the data source declares.
            AddDatasourceFilter(parameter.Datasource, "location", location);
            AddDatasourceFilter(parameter.Datasource, "resourceGroup", resourceGroup);

            return Provider.GetTemplateParameterOptions(parameter.Datasource);
        }

        private static void AddDatasourceFilter(AzureTemplateParameter.DatasourceInfo datasource, string name, object value)
        {
            if (datasource.HasFilter(name))
            {
                datasource.FilterBy(name, value);
            }
        }
    }
}
