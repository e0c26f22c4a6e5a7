/*
 * Adds a CD/DVD drive to a virtual machine. At design time the chosen drive type decides which
 * further inputs are declared. At run time Validate checks the inputs that type needs, then
 * DoExecute copies the drive inputs into an AddVmDeviceInfo for the VM and hands it to the VM
 * domain, publishing nothing.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.Extensions;
using Strings = Evmeto.IntegrationPack.Vmware.Vsphere.Strings;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class AddVmCdDriveCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();

            ctx.DesignInput("CD/DVD Drive Type")
                .AsString()
                .WithListBrowser(Strings.CdDriveTypeOptions.List)
                .WithDefaultValue("Datastore ISO File")
                .WithRedesign();

            // Before a type has been chosen the input is absent, so the same default as the list
            // is assumed when picking the dependent inputs to declare.
            var cdDriveType = ctx.ContainsInput("CD/DVD Drive Type")
                ? ctx["CD/DVD Drive Type"].AsString()
                : "Datastore ISO File";

            // ISO-backed drives need a file path; the datastore MOR and the power-on flag are
            // declared NotRequired.
            if (cdDriveType == "Datastore ISO File")
            {
                ctx.DesignInput("CD/DVD Drive ISO File Path").AsString();
                ctx.DesignInput("CD/DVD Drive ISO Datastore (MOR)").AsString().NotRequired();
                ctx.DesignInput("Connect at Power On").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            }

            // A drive type other than these two declares no extra inputs.
            if (cdDriveType == "Host Device")
            {
                ctx.DesignInput("CD/DVD Drive Host Device Path").AsString();
                ctx.DesignInput("Connect at Power On").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var addVmDeviceInfo = new AddVmDeviceInfo(ctx["VM (MOR)"].AsString());

            // Every drive field is filled regardless of drive type, including fields the chosen
            // type never declared.
            addVmDeviceInfo.CdDvdDriveInfo.DriveType = ctx["CD/DVD Drive Type"].AsString();
            addVmDeviceInfo.CdDvdDriveInfo.IsoDatastoreMor = ctx["CD/DVD Drive ISO Datastore (MOR)"].AsString();
            addVmDeviceInfo.CdDvdDriveInfo.IsoFilePath = ctx["CD/DVD Drive ISO File Path"].AsString();
            addVmDeviceInfo.CdDvdDriveInfo.HostDevicePath = ctx["CD/DVD Drive Host Device Path"].AsString();
            addVmDeviceInfo.CdDvdDriveInfo.ConnectAtPowerOn = ctx["Connect at Power On"].AsBoolean();
            
            ctx.VmDomain.AddVmDevice(addVmDeviceInfo);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
            ValidateRequiredInput("CD/DVD Drive Type", ctx);

            var cdDriveType = ctx["CD/DVD Drive Type"].AsString();

            if (cdDriveType == "Datastore ISO File")
            {
                ValidateRequiredInput("CD/DVD Drive ISO File Path", ctx);

                // The datastore input is optional, so it is checked only when present, and then it
                // must be non-empty.
                if (ctx.ContainsInput("CD/DVD Drive ISO Datastore (MOR)"))
                {
                    ValidateRequiredInput("CD/DVD Drive ISO Datastore (MOR)", ctx);
                }
            }
            // A host device drive needs only its device path.
            if (cdDriveType == "Host Device")
            {
                ValidateRequiredInput("CD/DVD Drive Host Device Path", ctx);
            }

            // The flag is optional at design time, so it is validated only if the context holds
            // it.
            if (ctx.ContainsInput("Connect at Power On"))
            {
                ValidateRequiredInput("Connect at Power On", ctx);
            }
        }
    }
}
