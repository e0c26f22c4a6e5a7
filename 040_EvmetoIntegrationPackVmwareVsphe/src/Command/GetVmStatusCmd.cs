/*
 * Reads a VM's power state, guest OS state and tools running status, and publishes them as three
 * named outputs. DoExecute fetches an IVsphereVmStatus for the required VM MOR. ToDictionary maps
 * it to keys that repeat the output names declared in DoDesign, including the spelling VM Tools
 * Running Staus.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetVmStatusCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();

            ctx.DesignOutput("VM Power State").AsString();
            ctx.DesignOutput("VM Guest OS State").AsString();
            ctx.DesignOutput("VM Tools Running Staus").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();

            var publisher = new DictionaryPublisher<object>
            (
                ToDictionary(ctx.VsphereObjectDomain.GetVmStatus(vmMor))
            );

            return publisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
        }

        private static IDictionary<string, object> ToDictionary(IVsphereVmStatus vmStatus)
        {
            // Each key repeats a name from DoDesign exactly, so a rename has to be made in both
            // places.
            var dictionary = new Dictionary<string, object>
            {
                {"VM Power State", vmStatus.VmPowerState},
                {"VM Guest OS State", vmStatus.VmGuestOsState},
                {"VM Tools Running Staus", vmStatus.VmToolsRunningStatus}
            };
            return dictionary;
        }
    }
}
