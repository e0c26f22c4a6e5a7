/*
 * Defines the "Create VM" activity, which builds a new virtual machine from scratch. DoDesign
 * declares the inputs, with design-time defaults for cores, memory, disk size and provisioning.
 * Validate checks that required values are present and that numeric values are at least 1.
 * DoExecute packs every input into one CreateVmInfo, hands it to VmDomain.CreateVm, and publishes
 * the returned MOR as "VM (MOR)".
 */
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    // Configuration settings of a virtual machine, such as its name and Guest OS type.
    public class CreateVmCmd : ActivityCmdBase
    {
        #region Defaults

        /// <summary>
        /// The defaults are only pre-filled values in the activity's design. A value the user
        /// enters replaces them.
        /// </summary>
        private const int DefaultMemoryMb = 2048;

        private const int DefaultTotalNumberofCores = 2;

        private const int DefaultNumberofCoresPerSocket = 2;

        /// <summary>
        /// 20 * 1024 = 20480 MB, which is 20 GB. The type is long to match the Int64 "Disk Size
        /// (MB)" input.
        /// </summary>
        private const long DefaultDiskSizeMb = 20 * 1024;

        #endregion

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM Name")
               .AsString();

            ctx.DesignInput("Folder (MOR)")
               .AsString();

            ctx.DesignInput("Resource Pool (MOR)")
               .AsString();

            ctx.DesignInput("Datastore (MOR)")
               .AsString();

            ctx.DesignInput("Guest OS ID")
                .AsString(); 

            ctx.DesignInput("Network (MOR)")
                .AsString();

            // The user picks the NIC type from Strings.NicTypeOptions.List. The chosen text is
            // passed unchanged into NicInfo.NicType.
            ctx.DesignInput("NIC Type")
                .AsString()
                .WithListBrowser(Strings.NicTypeOptions.List);

            ctx.DesignInput("Total Number of Cores")
                .AsInt32()
                .WithDefaultValue(DefaultTotalNumberofCores);

            ctx.DesignInput("Number of Cores Per Socket")
                .AsInt32()
                .WithDefaultValue(DefaultNumberofCoresPerSocket);

            ctx.DesignInput("Memory (MB)")
                .AsInt32()
                .WithDefaultValue(DefaultMemoryMb);

            ctx.DesignInput("Disk Size (MB)")
                .AsInt64()
                .WithDefaultValue(DefaultDiskSizeMb);

            // The default, "Thick Provision Lazy Zeroed", has to stay one of the entries in
            // Strings.DiskProvisionOptions.List for the list browser to offer it.
            ctx.DesignInput("Disk Provisioning")
                .AsString()
                .WithListBrowser(Strings.DiskProvisionOptions.List)
                .WithDefaultValue("Thick Provision Lazy Zeroed");

            // Host is the only optional input. Validate checks it only when the user supplies it.
            ctx.DesignInput("Host (MOR)")
                .AsString()
                .NotRequired();

            ctx.DesignOutput("VM (MOR)")
               .AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmName = ctx["VM Name"].AsString();
            var folderMor = ctx["Folder (MOR)"].AsString();
            var resourcePoolMor = ctx["Resource Pool (MOR)"].AsString();
            var guestOsId = ctx["Guest OS ID"].AsString();
            var nicType = ctx["NIC Type"].AsString();
            var totalNumberofCores = ctx["Total Number of Cores"].AsInt32();
            var numberofCoresPerSocket = ctx["Number of Cores Per Socket"].AsInt32();
            var memoryMb = ctx["Memory (MB)"].AsInt32();
            var diskSizeMb = ctx["Disk Size (MB)"].AsInt64();
            var diskProvisioning = ctx["Disk Provisioning"].AsString();
            var hostMor = ctx["Host (MOR)"].AsString();
            var datastoreMor = ctx["Datastore (MOR)"].AsString();
            var networkMor = ctx["Network (MOR)"].AsString();

            // NicInfo and DiskDriveInfo are filled with nested initializers and no "new". That
            // sets properties on objects CreateVmInfo already holds, so those properties must not
            // be null or this line throws NullReferenceException.
            var createVmInfo = new CreateVmInfo
            {
                VmName = vmName,
                FolderMor = folderMor,
                ResPoolMor = resourcePoolMor,
                DatastoreMor = datastoreMor,
                GuestOsId = guestOsId,
                NicInfo =
                {
                    NetworkMor = networkMor,
                    NicType = nicType
                },
                TotalNumberOfCores = totalNumberofCores,
                NumberofCoresPerSocket = numberofCoresPerSocket,
                MemoryMb = memoryMb,
                DiskDriveInfo =
                {
                    DiskSizeMb = diskSizeMb,
                    DiskProvisioning = diskProvisioning
                },
                HostMor = hostMor
            };

            // The string returned by CreateVm is published as-is as the activity's only output.
            string vm = ctx.VmDomain.CreateVm(createVmInfo);

            return new ValuePublisher("VM (MOR)", vm);
        }

        /// <summary>
        /// Checks presence first, then lower bounds. For example, "Memory (MB)" = 0 passes the
        /// required check but fails the minimum of 1. The same minimum applies to both core counts
        /// and to the disk size.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM Name", ctx);
            ValidateRequiredInput("Folder (MOR)", ctx);
            ValidateRequiredInput("Resource Pool (MOR)", ctx);
            ValidateRequiredInput("Datastore (MOR)", ctx);
            ValidateRequiredInput("Guest OS ID", ctx);
            ValidateRequiredInput("Network (MOR)", ctx);
            ValidateRequiredInput("NIC Type", ctx);
            ValidateRequiredInput("Total Number of Cores", ctx);
            ValidateRequiredInput("Number of Cores Per Socket", ctx);
            ValidateRequiredInput("Memory (MB)", ctx);
            ValidateRequiredInput("Disk Size (MB)", ctx);
            ValidateRequiredInput("Disk Provisioning", ctx);
            if (ctx.ContainsInput("Host (MOR)"))
            {
                ValidateRequiredInput("Host (MOR)", ctx);
            }

            ValidateMinValue("Total Number of Cores", ctx, 1);
            ValidateMinValue("Number of Cores Per Socket", ctx, 1);
            ValidateMinValue("Memory (MB)", ctx, 1);
            ValidateMinValue("Disk Size (MB)", ctx, 1);
        }
    }
}
