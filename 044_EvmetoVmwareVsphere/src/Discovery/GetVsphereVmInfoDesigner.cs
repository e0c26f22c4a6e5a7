/*
 * Designs the VM info activity: mandatory Connection and VM ID parameters, then a VM Info Type
 * discovery whose value picks either the guest info or the status field set as outputs. The
 * matching finalizer reads the discovery under the same name.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Exceptions;
using Evmeto.Vmware.Vsphere.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmInfoDesigner : VsphereActivityDesigner
    {
        public GetVsphereVmInfoDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        /// <summary>
        /// Only "VM Guest Info" and "VM Status" have cases below, so any other entry here throws
        /// InvalidOption when selected.
        /// </summary>
        private static readonly IList<string> VmInfoTypes = Strings.VmInfoTypeOptions.List;

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            
            string infoType = DesignVmInfoType();

            switch (infoType)
            {
                case "VM Guest Info":
                    // Only the outputs change with the info type; the parameters are the same for
                    // both.
                    DesignOutputs(vSphereObject.VmGuestInfo.Fields, false);
                    break;

                case "VM Status":
                    DesignOutputs(vSphereObject.VmStatus.Fields, false);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("VM Info Type", infoType);
            }
        }

        private string DesignVmInfoType()
        {
            // Defaults to the first VmInfoTypes entry when nothing is selected, and throws on an
            // empty list.
            string infoType = Context.GetSelectionOrDefault("VM Info Type", VmInfoTypes.First());

            Context.AddDiscovery("VM Info Type")
                .WithOptions(VmInfoTypes)
                .WithValue(infoType);

            return infoType;
        }
    }
}
