/*
 * Designs a request-creation activity whose input parameters come from the chosen request
 * template's mandatory and optional fields. When no template is chosen, it falls back to the
 * default template.
 */
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class NewRequestDesigner : CommandDesignerBase
    {
        public NewRequestDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            // An unset or empty "Request Template" property falls back to the default template's
            // Name. That name is later passed to AddParametersForTemplate as its templateId.
            var selectedTemplate = GetDiscoveryPropertyOrDefault("Request Template").IfNullOrEmpty(GetDefaultRequestTemplate().Name);
            var templates = GetRequestTemplates().ToList();
            AddDiscoveryParameter("Request Template")
                .WithValue(selectedTemplate)
                .WithOptions(templates)
                .WithDescription("Template used to determine request parameters.");

            AddConnectionParameter();

            AddParametersForTemplate(selectedTemplate);

            AddOutputsForResourceOfType(ResourceTypes.Request);
        }

        /// <summary>
        /// A null or empty templateId selects the default template; any other value is looked up as
        /// a template. Mandatory fields are marked mandatory, and optional fields are added without
        /// that marking.
        /// </summary>
        protected void AddParametersForTemplate(string templateId = null)
        {
            var template = string.IsNullOrEmpty(templateId)
                ? GetDefaultRequestTemplate()
                : GetRequestTemplate(templateId);

            AddParametersForResourceFields(ResourceTypes.Request, template.MandatoryFields).AllMandatory();
            AddParametersForResourceFields(ResourceTypes.Request, template.OptionalFields);
        }
    }
}
