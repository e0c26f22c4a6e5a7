/*
 * Turns the design-time selections of the deployment activity into its command. It reads "Template
 * Source" to choose where the template JSON comes from, either an existing Azure deployment or a
 * local file. It then binds the Default parameter set: Connection and DeploymentName map from the
 * same-named parameters, the template JSON is passed as a constant, and Parameters is built as a
 * hashtable expression. ResourceGroup and Location are bound to user parameters when set,
 * otherwise to the discovered property values.
 */
using System;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class NewAzureResourceDeploymentFinalizer : AzureActivityFinalizer
    {
        public NewAzureResourceDeploymentFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // A missing or unrecognized source reaches the default branch and throws
            // InvalidOptionEx.
            var source = GetPropertyValue("Template Source");

            switch (source)
            {
                case "Azure Deployment":
                    FinalizeAzureDeployment();
                    break;
                case "Local File":
                    FinalizeLocalFile();
                    break;
                default:
                    throw ExceptionFactory.InvalidOptionEx("Template Source", source);
            }
        }

        private void FinalizeAzureDeployment()
        {
            string templateJson = GetTemplateJsonFromAzureDeployment();

            // Template is embedded as constant JSON text, so the command carries the template as
            // read at finalize time.
            var command = Context
                .UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("DeploymentName").ToParameter("DeploymentName")
                .SetParameter("Template").ToConstantValue(templateJson)
                .SetParameter("Parameters").ToHashTableExpression(new PowerShellFormatProvider());

            // ResourceGroup is bound to the user's parameter when set. Otherwise it falls back to
            // the "Resource Group" discovery value, which exists when the designer resolved a
            // group and added no ResourceGroup parameter.
            SetParameterIfNotSet(command, "ResourceGroup",
                () => GetPropertyValue("Resource Group"));
            SetParameterIfNotSet(command, "Location",
                () => GetPropertyValue("Location"));
        }

        private string GetTemplateJsonFromAzureDeployment()
        {
            var resourceGroup = GetPropertyValue("Deployment Resource Group");
            var deploymentName = GetPropertyValue("Deployment");

            // A missing deployment or template gives null through the null-conditional chain,
            // which then ends in InvalidTemplateException.
            var template = Provider.GetDeployment(resourceGroup, deploymentName)?.Template?.ToString();

            if (template.IsNotNullOrEmpty())
            {
                return template;
            }

            throw ExceptionFactory.InvalidTemplateException();
        }

        private void FinalizeLocalFile()
        {
            string templateJson = GetTemplateJsonFromLocalFile();

            var command = Context
                .UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("DeploymentName").ToParameter("DeploymentName")
                .SetParameter("Template").ToConstantValue(templateJson)
                .SetParameter("Parameters").ToHashTableExpression(new PowerShellFormatProvider());

            SetParameterIfNotSet(command, "ResourceGroup",
                () => GetPropertyValue("Resource Group"));
            SetParameterIfNotSet(command, "Location",
                () => GetPropertyValue("Location"));
        }

        private string GetTemplateJsonFromLocalFile()
        {
            var templateFolder = GetPropertyValue("Template Folder");
            var templateFile = GetPropertyValue("Template File");
            // GetTemplateJson validates the folder and file names and throws before this empty
            // check when either is missing.
            var template = Provider.GetTemplateJson(templateFolder, templateFile);

            if (template.IsNotNullOrEmpty())
            {
                return template;
            }

            throw ExceptionFactory.InvalidTemplateException();
        }

        protected void SetParameterIfNotSet(ICommandActivityBuilder command, string parameterId,
            Func<string> getValue)
        {
            // SetParameter is always called, so the parameter slot is opened even when no value is
            // bound afterwards.
            var parameterBuilder = command.SetParameter(parameterId);

            // A parameter the context reports as set wins, and getValue is not invoked.
            if (Context.IsParameterSet(parameterId))
            {
                parameterBuilder.ToParameter(parameterId);
                return;
            }

            var value = getValue.Invoke();

            // An empty fallback leaves the parameter builder without a value rather than binding
            // an empty constant.
            if (!value.IsNullOrEmpty())
            {
                parameterBuilder.ToConstantValue(value);
            }
        }
    }
}
