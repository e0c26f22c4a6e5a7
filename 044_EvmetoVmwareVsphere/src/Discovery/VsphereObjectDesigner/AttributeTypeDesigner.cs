/*
 * Lets the user pick an attribute type from a fixed option list at design time, and adds a typed
 * parameter in its place when nothing is picked.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common.Strings;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class AttributeTypeDesigner : VsphereObjectDesigner
    {
        private static readonly IList<string> AttributeTypes = AttributeTypeOptions.List;

        public AttributeTypeDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public string DesignWithOptionalParam()
        {
            return DesignAttributeType(false);
        }

        public string DesignWithMandatoryParam()
        {
            return DesignAttributeType(true);
        }

        /// <summary>
        /// Returns the discovered attribute type when one is selected, without adding a parameter.
        /// Otherwise it adds AttributeType, mandatory or not per the flag, and returns null. For
        /// example, an empty selection returns null and leaves the caller to fill the parameter.
        /// </summary>
        private string DesignAttributeType(bool isMandatory)
        {
            var discoveredValue = DesignAttributeTypeDiscovery();
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return discoveredValue;
            }

            DesignAttributeTypeParam(isMandatory);

            return null;
        }

        private string DesignAttributeTypeDiscovery()
        {
            const string discoveryName = "Attribute Type";

            // No default is given, so the selection may be null or empty; the discovery is marked
            // optional to allow that.
            var attributeType = Context.GetSelection(discoveryName);

            Context
                .AddDiscovery(discoveryName)
                .WithOptions(AttributeTypes)
                .WithValue(attributeType)
                .IsOptional();

            return attributeType;
        }

        private void DesignAttributeTypeParam(bool isMandatory)
        {
            // The parameter offers the same option list as the discovery.
            Context.AddParameter("AttributeType")
                .WithDisplayName("Attribute Type")
                .WithDataType(typeof(string))
                .WithOptions(AttributeTypes)
                .IsMandatory(isMandatory);
        }
    }
}
