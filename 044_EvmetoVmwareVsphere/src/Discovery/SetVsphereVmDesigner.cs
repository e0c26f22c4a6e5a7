/*
 * Builds the design-time form of an activity that changes one part of a vSphere virtual machine.
 * DesignActivity first adds a "Set" discovery, and its current selection decides which parameter
 * group follows. For the CD/DVD choice, a second discovery picks the drive type, and that type
 * decides which extra drive parameters appear. Every group starts with a mandatory Hashtable
 * Connection and a mandatory string VmId, and the activity always declares one string output. The
 * case strings in the switch must equal the option list entries and the cases read by the
 * finalizer, or nothing beyond the discovery and output is added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common.Strings;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SetVsphereVmDesigner : VsphereActivityDesigner
    {
        /// <summary>
        /// Option lists shared by all instances; the first entry of SetTypes is used for "Set" when
        /// nothing has been selected yet.
        /// </summary>
        private static readonly IList<string> SetTypes = SetTypeOptions.List;
        private static readonly IList<string> CdDriveTypes = CdDriveTypeOptions.List;

        public SetVsphereVmDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        /// <summary>
        /// Discoveries come before outputs; the parameter group depends on the selection that
        /// DesignDiscovery reads.
        /// </summary>
        public override void DesignActivity()
        {
            DesignDiscovery();
            DesignOutputs();
        }

        private void DesignDiscovery()
        {
            var setType = DesignSetType();

            // A set type matching none of these cases adds no parameters, which leaves only the
            // discovery and the output.
            switch (setType)
            {
                case "CD/DVD Drive":
                    var driveType = DesignCdDriveTypeDiscovery();
                    DesignCdDriveParameters(driveType);
                    break;
                case "CPU":
                    DesignCpuParameters();
                    break;
                case "Hard Disk":
                    DesignHardDiskParameters();
                    break;
                case "Memory":
                    DesignMemoryParameters();
                    break;
                case "Network Adapter":
                    DesignNetworkAdapterParameters();
                    break;
                case "VM Properties":
                    DesignVmPropertiesParameters();
                    break;
            }
        }

        private void DesignOutputs()
        {
            Context.AddOutputType(typeof(string));
        }

        private string DesignSetType()
        {
            // Uses the saved selection if there is one, else the first option; First throws
            // InvalidOperationException on an empty list. The value is written back as the
            // discovery's current value, so the form shows the choice that drives the parameters
            // below.
            var setType = Context.GetSelectionOrDefault("Set", SetTypes.First());

            Context
                .AddDiscovery("Set")
                .WithOptions(SetTypes)
                .WithValue(setType);

            return setType;
        }

        private string DesignCdDriveTypeDiscovery()
        {
            const string discoveryName = "CD/DVD Drive Type";
            // Looked up together with the "Set" discovery name. FirstOrDefault gives null on an
            // empty list, and a null drive type still gets ConnectAtPowerOn below, because only
            // "Client Device" is excluded.
            var cdDriveType = Context.GetSelectionOrDefault(discoveryName, "Set", CdDriveTypes.FirstOrDefault());

            Context
                .AddDiscovery(discoveryName)
                .WithOptions(CdDriveTypes)
                .WithValue(cdDriveType);

            return cdDriveType;
        }

        /// <summary>
        /// Always adds Connection, VmId and an optional int DeviceKey. "Datastore ISO File" adds a
        /// mandatory IsoFilePath and an optional IsoDatastoreId, and "Host Device" adds a mandatory
        /// HostDevicePath. For example, "Host Device" yields Connection, VmId, DeviceKey,
        /// HostDevicePath and ConnectAtPowerOn, while "Client Device" yields only the first three.
        /// </summary>
        private void DesignCdDriveParameters(string cdDriveType)
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            Context.AddParameter("DeviceKey")
                .WithDisplayName("Device Key")
                .WithDataType(typeof(int));

            if (cdDriveType == "Datastore ISO File")
            {
                Context.AddParameter("IsoFilePath")
                    .WithDisplayName("ISO File Path")
                    .WithDataType(typeof(string))
                    .IsMandatory();

                Context.AddParameter("IsoDatastoreId")
                    .WithDisplayName("ISO Datastore ID")
                    .WithDataType(typeof(string));
            }

            if (cdDriveType == "Host Device")
            {
                Context.AddParameter("HostDevicePath")
                    .WithDisplayName("Host Device Path")
                    .WithDataType(typeof(string))
                    .IsMandatory();
            }

            // Because the test is a negation, every drive type other than "Client Device" gets
            // this parameter, including one with no block above.
            if (cdDriveType != "Client Device")
            {
                Context.AddParameter("ConnectAtPowerOn")
                    .WithDisplayName("Connect At Power On")
                    .WithDataType(typeof(bool));
            }
        }

        /// <summary>
        /// Both core counts are optional ints, so a caller may supply either, both or neither.
        /// </summary>
        private void DesignCpuParameters()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            Context.AddParameter("CoresPerSocket")
                .WithDisplayName("Number of Cores per Socket")
                .WithDataType(typeof(int));

            Context.AddParameter("TotalCores")
                .WithDisplayName("Total Number of Cores")
                .WithDataType(typeof(int));
        }

        private void DesignHardDiskParameters()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            // Disk size is an optional long in megabytes, and DeviceKey is optional here too.
            Context.AddParameter("DiskSizeMb")
                .WithDisplayName("Disk Size (MB)")
                .WithDataType(typeof(long));

            Context.AddParameter("DeviceKey")
                .WithDisplayName("Device Key")
                .WithDataType(typeof(int));
        }

        private void DesignMemoryParameters()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            // Memory size in megabytes, declared as an optional long.
            Context.AddParameter("MemoryMb")
                .WithDisplayName("Memory (MB)")
                .WithDataType(typeof(long));
        }

        private void DesignNetworkAdapterParameters()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            // Unlike the other set types, the network adapter group has a third mandatory
            // parameter.
            Context.AddParameter("NetworkId")
                .WithDisplayName("Network ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            Context.AddParameter("DeviceKey")
                .WithDisplayName("Device Key")
                .WithDataType(typeof(int));

            Context.AddParameter("ConnectAtPowerOn")
                .WithDisplayName("Connect At Power On")
                .WithDataType(typeof(bool));
        }

        /// <summary>
        /// Apart from Connection and VmId, all three properties are optional strings.
        /// </summary>
        private void DesignVmPropertiesParameters()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            Context.AddParameter("VmId")
                .WithDisplayName("VM ID")
                .WithDataType(typeof(string))
                .IsMandatory();

            Context.AddParameter("Description")
                .WithDisplayName("Description")
                .WithDataType(typeof(string));

            Context.AddParameter("GuestOsId")
                .WithDisplayName("Guest OS ID")
                .WithDataType(typeof(string));

            Context.AddParameter("VmName")
                .WithDisplayName("VM Name")
                .WithDataType(typeof(string));
        }
    }
}
