/*
 * Defines the "Create VM From Template" activity, which clones a template into a new VM. Template,
 * name, folder, resource pool and datastore are required. Host, customization spec, disk
 * provisioning and disk drive key are optional. DoExecute copies the required values into
 * CreateVmFromTemplateInfo, then adds each optional value only when its input is present. It
 * passes the result to VmDomain.CreateVm and publishes the returned MOR. Validate applies the same
 * split between required and optional inputs.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Cloning a virtual machine.
    /// Customization specification is supported.
    /// </summary>
    public class CreateVmFromTemplateCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM Template (MOR)")
               .AsString();

            ctx.DesignInput("VM Name")
               .AsString();

            ctx.DesignInput("Folder (MOR)")
                .AsString();

            ctx.DesignInput("Resource Pool (MOR)")
               .AsString();

            ctx.DesignInput("Datastore (MOR)")
                .AsString();

            ctx.DesignInput("Host (MOR)")
                .AsString()
                .NotRequired();

            ctx.DesignInput("Customization Spec Name")
               .AsString()
                .NotRequired();

            // Even though the input is optional, it carries a default, so it is usually present
            // and the disk-provisioning branch in DoExecute usually runs.
            ctx.DesignInput("Disk Provisioning")
               .AsString()
               .WithListBrowser(Strings.DiskProvisionOptions.List)
               .WithDefaultValue("Thick Provision Lazy Zeroed")
               .NotRequired();

            ctx.DesignInput("Disk Drive Key")
               .AsString()
               .NotRequired();

            ctx.DesignOutput("VM (MOR)")
               .AsString();
        }


        /// <summary>
        /// Only the five required inputs are read without a check. Any optional input that is left
        /// out keeps whatever value CreateVmFromTemplateInfo starts with.
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmName = ctx["VM Name"].AsString();
            var templateMor = ctx["VM Template (MOR)"].AsString();
            var resourcePoolMor = ctx["Resource Pool (MOR)"].AsString();
            var folderMor = ctx["Folder (MOR)"].AsString();
            var datastoreMor = ctx["Datastore (MOR)"].AsString();

            var createVmInfo = new CreateVmFromTemplateInfo()
            {
                VmName = vmName,
                TemplateMor = templateMor,
                ResPoolMor = resourcePoolMor,
                FolderMor = folderMor,
                DatastoreMor = datastoreMor
            };

            if (ctx.ContainsInput("Host (MOR)"))
            {
                createVmInfo.HostMor = ctx["Host (MOR)"].AsString();
            }

            if (ctx.ContainsInput("Customization Spec Name"))
            {
                createVmInfo.CustomSpecName = ctx["Customization Spec Name"].AsString();
            }

            // AddDiskProvisioning, inherited from the base class, receives the info's existing
            // DiskDriveInfo along with the chosen provisioning and drive key.
            if (ctx.ContainsInput("Disk Provisioning"))
            {
                var diskProvisioning = ctx["Disk Provisioning"].AsString();
                var diskDriveKey = ctx["Disk Drive Key"].AsString();
                AddDiskProvisioning(createVmInfo.DiskDriveInfo, diskProvisioning, diskDriveKey);
            }

            // Because the argument is a CreateVmFromTemplateInfo, the compiler picks the CreateVm
            // overload for that type, not the one CreateVmCmd uses.
            string vm = ctx.VmDomain.CreateVm(createVmInfo);

            return new ValuePublisher("VM (MOR)", vm);
        }

        /// <summary>
        /// Each optional input is checked only when present, so an input that is absent is
        /// accepted.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM Template (MOR)", ctx);
            ValidateRequiredInput("VM Name", ctx);
            ValidateRequiredInput("Folder (MOR)", ctx);
            ValidateRequiredInput("Resource Pool (MOR)", ctx);
            ValidateRequiredInput("Datastore (MOR)", ctx);

            if (ctx.ContainsInput("Host (MOR)"))
            {
                ValidateRequiredInput("Host (MOR)", ctx);
            }

            if (ctx.ContainsInput("Customization Spec Name"))
            {
                ValidateRequiredInput("Customization Spec Name", ctx);
            }

            if (ctx.ContainsInput("Disk Provisioning"))
            {
                ValidateRequiredInput("Disk Provisioning", ctx);
            }

            if (ctx.ContainsInput("Disk Drive Key"))
            {
                ValidateRequiredInput("Disk Drive Key", ctx);
            }
        }
    }
}
