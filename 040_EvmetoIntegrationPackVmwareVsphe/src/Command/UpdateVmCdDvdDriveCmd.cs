/*
 * Defines the 'Update VM CD/DVD Drive' activity, whose input set depends on the chosen drive type.
 * DoDesign reads the current type, defaulting to "Datastore ISO File". It then declares either ISO
 * path and datastore inputs or a host device path for that type. Validate repeats the same
 * branching. DoExecute copies the type and all path fields into the CdDvdDriveInfo of an
 * UpdateVmInfo and passes it to VmDomain.UpdateVmCdDvdDrive.
 */
using System;
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM CD/DVD Drive' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmCdDvdDriveCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // The type input is marked WithRedesign, and the next line reads its current value so
            // the inputs below follow the selected type. Before any choice exists, the default
            // 'Datastore ISO File' is assumed.
            ctx.DesignInput("CD/DVD Drive Type").AsString().WithListBrowser(Strings.CdDriveTypeOptions.List).WithDefaultValue("Datastore ISO File").WithRedesign();
            var backingType = ctx.ContainsInput("CD/DVD Drive Type") ? ctx["CD/DVD Drive Type"].AsString() : "Datastore ISO File";

            // Example: choosing 'Host Device' drops the ISO path and datastore inputs and adds a
            // required host device path. A type matching neither branch adds neither group,
            // leaving only the VM, type and key inputs.
            if (backingType == "Datastore ISO File")
            {
                ctx.DesignInput("CD/DVD Drive ISO File Path").AsString();
                ctx.DesignInput("CD/DVD Drive ISO Datastore (MOR)").AsString().NotRequired();
                ctx.DesignInput("Connect at Power On").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            } 
            else if (backingType == "Host Device")
            {
                ctx.DesignInput("CD/DVD Drive Host Device Path").AsString();
                ctx.DesignInput("Connect at Power On").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            }
            // The drive key is designed for every type and is optional; DoExecute copies it only
            // when supplied.
            ctx.DesignInput("CD/DVD Drive Key").AsInt32().NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmInfo = new UpdateVmInfo(ctx["VM (MOR)"].AsString());
            vmInfo.CdDvdDriveInfo.DriveType        = ctx["CD/DVD Drive Type"].AsString();
            // The three path fields are copied regardless of the drive type; the chosen type
            // travels with them in DriveType.
            vmInfo.CdDvdDriveInfo.IsoDatastoreMor  = ctx["CD/DVD Drive ISO Datastore (MOR)"].AsString();
            vmInfo.CdDvdDriveInfo.IsoFilePath      = ctx["CD/DVD Drive ISO File Path"].AsString();
            vmInfo.CdDvdDriveInfo.HostDevicePath   = ctx["CD/DVD Drive Host Device Path"].AsString();

            // Connect at Power On and the drive key are set only when present, so an absent input
            // leaves the CdDvdDriveInfo value untouched.
            if (ctx.ContainsInput("Connect at Power On"))
            {
                vmInfo.CdDvdDriveInfo.ConnectAtPowerOn = ctx["Connect at Power On"].AsBoolean();
            }

            if (ctx.ContainsInput("CD/DVD Drive Key"))
            {
                vmInfo.CdDvdDriveInfo.DeviceKey = ctx["CD/DVD Drive Key"].AsInt32();
            }

            ctx.VmDomain.UpdateVmCdDvdDrive(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            this.ValidateRequiredInput("CD/DVD Drive Type", ctx);
            // The ISO file path is required only for 'Datastore ISO File' and the host device path
            // only for 'Host Device'. The datastore reference is checked only when given.
            var backingType = ctx["CD/DVD Drive Type"].AsString();

            if (backingType == "Datastore ISO File")
            {
                this.ValidateRequiredInput("CD/DVD Drive ISO File Path", ctx);
                if (ctx.ContainsInput("CD/DVD Drive ISO Datastore (MOR)"))
                {
                    this.ValidateRequiredInput("CD/DVD Drive ISO Datastore (MOR)", ctx);
                }
            }

            if (backingType == "Host Device")
            {
                this.ValidateRequiredInput("CD/DVD Drive Host Device Path", ctx);
            }

            // Like the datastore reference, the key and power-on flag are optional and are
            // validated only when the activity carries them.
            if (ctx.ContainsInput("CD/DVD Drive Key"))
            {
                this.ValidateRequiredInput("CD/DVD Drive Key", ctx);
            }

            if (ctx.ContainsInput("Connect at Power On"))
            {
                this.ValidateRequiredInput("Connect at Power On", ctx);
            }
        }

    }
}
