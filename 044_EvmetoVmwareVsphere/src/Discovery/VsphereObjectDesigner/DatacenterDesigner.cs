/*
 * Adds a datacenter discovery under a name chosen by the caller, listing every datacenter the
 * provider returns. When nothing is selected, it adds a DatacenterId parameter instead. Design
 * returns the selection but never adds the parameter, while the two Param methods may add it but
 * return nothing.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class DatacenterDesigner : VsphereObjectDesigner
    {
        public DatacenterDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public string Design(string name)
        {
            return DesignDatacenterDiscovery(name);
        }

        public void DesignWithOptionalParam(string name)
        {
            DesignDatacenter(name, false);
        }

        public void DesignWithMandatoryParam(string name)
        {
            DesignDatacenter(name, true);
        }

        private string DesignDatacenterDiscovery(string name)
        {
            // The same name is used to read the selection and to add the discovery, so calls with
            // different names produce separate discoveries.
            var discoveredValue = Context.GetSelection(name);

            Context
                .AddDiscovery(name)
                .WithOptions(Provider.ListDatacenters())
                .WithValue(discoveredValue)
                .IsOptional();

            return discoveredValue;
        }

        /// <summary>
        /// A non-empty selection ends here; only a null or empty one adds the parameter, mandatory
        /// per the flag.
        /// </summary>
        private void DesignDatacenter(string name, bool isMandatory)
        {
            var discoveredValue = DesignDatacenterDiscovery(name);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return;
            }

            DesignDatacenterParam(isMandatory);
        }

        private void DesignDatacenterParam(bool isMandatory)
        {
            Context.AddParameter("DatacenterId")
                .WithDisplayName("Datacenter ID")
                .WithDataType(typeof(string))
                .IsMandatory(isMandatory);
        }
    }
}
