using System;
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Move VM' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class MoveVmCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // The VM reference is the only input always designed as required; every other input
            // here may be absent at run time.
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Folder (MOR)").AsString().NotRequired();
            ctx.DesignInput("Resource Pool (MOR)").AsString().NotRequired();
            ctx.DesignInput("Datastore (MOR)").AsString().NotRequired();
            ctx.DesignInput("Host (MOR)").AsString().NotRequired();
            ctx.DesignInput("Disk Provisioning").AsString().WithListBrowser(Strings.DiskProvisionOptions.List).WithDefaultValue("Thick Provision Lazy Zeroed").NotRequired();
            ctx.DesignInput("Disk Drive Key").AsString().NotRequired();

            // The output is declared but DoExecute returns a NullPublisher, so nothing is
            // published under this name from the code shown.
            ctx.DesignOutput("VM (MOR)").AsString();
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var operationInfo = new MoveVmInfo { VmMor = ctx["VM (MOR)"].AsString() };

            // Each optional target is copied only when present, so an unset field leaves that part
            // of the placement for MoveVm to decide.
            if (ctx.ContainsInput("Folder (MOR)"))
            {
                operationInfo.FolderMor = ctx["Folder (MOR)"].AsString();
            }

            if (ctx.ContainsInput("Resource Pool (MOR)"))
            {
                operationInfo.ResPoolMor = ctx["Resource Pool (MOR)"].AsString();
            }

            if (ctx.ContainsInput("Datastore (MOR)"))
            {
                operationInfo.DatastoreMor = ctx["Datastore (MOR)"].AsString();
            }

            if (ctx.ContainsInput("Host (MOR)"))
            {
                operationInfo.HostMor = ctx["Host (MOR)"].AsString();
            }

            if (ctx.ContainsInput("Disk Provisioning"))
            {
                var diskProvisioning = ctx["Disk Provisioning"].AsString();
                // Read only when present, like the other optional inputs; the key is
                // passed together with the provisioning choice.
                var diskDriveKey = ctx.ContainsInput("Disk Drive Key") ? ctx["Disk Drive Key"].AsString() : null;

                AddDiskProvisioning(operationInfo.DiskDriveInfo, diskProvisioning, diskDriveKey);
            }

            ctx.VmDomain.MoveVm(operationInfo);

            return new NullPublisher();
        }
    }
}
