/*
 * Adds an optional Template discovery listing the templates of a datacenter, and adds a TemplateId
 * parameter when no template is selected.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class TemplateDesigner : VsphereObjectDesigner
    {
        public TemplateDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public void DesignWithOptionalParam(string datacenter)
        {
            DesignTemplate(datacenter, false);
        }

        public void DesignWithMandatoryParam(string datacenter)
        {
            DesignTemplate(datacenter, true);
        }

        /// <summary>
        /// TemplateId is added only when discovery yields null or empty, including when no
        /// datacenter was given.
        /// </summary>
        private void DesignTemplate(string datacenter, bool isMandatory)
        {
            var discoveredValue = DesignTemplateDiscovery(datacenter);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return;
            }

            DesignTemplateParam(isMandatory);
        }

        private string DesignTemplateDiscovery(string datacenter)
        {
            // Without a datacenter there is nothing to list, so no discovery is added.
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            var templates = Provider.ListTemplates(datacenter);
            // The related discovery name here is "Template Datacenter", not the "Datacenter" used
            // by the cluster and folder designers.
            var selection = Context.GetSelection("Template", "Template Datacenter");

            Context
                .AddDiscovery("Template")
                .WithOptions(templates)
                .WithValue(selection)
                .IsOptional();

            return selection;
        }

        private void DesignTemplateParam(bool isMandatory)
        {
            Context.AddParameter("TemplateId").WithDisplayName("Template ID").WithDataType(typeof(string)).IsMandatory(isMandatory);
        }
    }
}
