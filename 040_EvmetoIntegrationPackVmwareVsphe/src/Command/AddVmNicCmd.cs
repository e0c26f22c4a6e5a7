/*
 * Adds a network adapter to a virtual machine from the VM and network MORs, a NIC type chosen from
 * a list and a connect-at-power-on flag. These are passed to the VM domain in an AddVmDeviceInfo
 * after validation, and nothing is published.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.Extensions;
using Strings = Evmeto.IntegrationPack.Vmware.Vsphere.Strings;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class AddVmNicCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Network (MOR)").AsString();
            ctx.DesignInput("NIC Type").AsString().WithListBrowser(Strings.NicTypeOptions.List);
            ctx.DesignInput("Connect at Power On").WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var addVmDeviceInfo = new AddVmDeviceInfo(ctx["VM (MOR)"].AsString());

            addVmDeviceInfo.NicInfo.NetworkMor = ctx["Network (MOR)"].AsString();
            addVmDeviceInfo.NicInfo.NicType = ctx["NIC Type"].AsString();
            // Validate does not check this flag; it is declared NotRequired with a default of
            // true.
            addVmDeviceInfo.NicInfo.ConnectAtPowerOn = ctx["Connect at Power On"].AsBoolean();
            
            ctx.VmDomain.AddVmDevice(addVmDeviceInfo);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The three identifying inputs must be non-empty, and the first missing one in this
            // order raises the error.
            ValidateRequiredInput("VM (MOR)", ctx);
            ValidateRequiredInput("Network (MOR)", ctx);
            ValidateRequiredInput("NIC Type", ctx);
        }
    }
}
