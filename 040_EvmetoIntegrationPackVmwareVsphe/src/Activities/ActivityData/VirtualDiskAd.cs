/*
 * Exposes a vSphere virtual disk to Orchestrator as published data by forwarding each property get
 * to the wrapped disk object. The device region repeats DeviceAd's published fields and filters,
 * and the disk region adds capacity, mode, backing and file details. No property carries
 * InternalAttribute, so ActivityData's internal lookups have no mapping for this type.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class VirtualDiskAd : ActivityData, IVsphereVirtualDisk
    {
        /// <summary>
        /// This must not be null, because it is stored unchecked and read by every forwarded
        /// property.
        /// </summary>
        private readonly IVsphereVirtualDisk _virtualDisk;

        public VirtualDiskAd(IVsphereVirtualDisk virtualDisk)
        {
            _virtualDisk = virtualDisk;
        }

        public string Type { get; }

        #region Device
        [ActivityOutput("Backing Type")]
        [ActivityFilter("Backing Type", Relations = (Relation)32262)]
        public string BackingType => _virtualDisk.BackingType;

        /// <summary>
        /// Key's filter here uses the same relation set as the string fields, whereas DeviceAd
        /// offers range comparisons on Key. A filter on "Key" therefore accepts different relations
        /// depending on which activity publishes it.
        /// </summary>
        [ActivityOutput("Key")]
        [ActivityFilter("Key", Relations = (Relation)32262)]
        public int Key => _virtualDisk.Key;

        /// <summary>
        /// ControllerKey and UnitNumber are nullable and allow all six comparisons, for example
        /// Unit Number less than 7.
        /// </summary>
        [ActivityOutput("Controller Key")]
        [ActivityFilter("Controller Key", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public int? ControllerKey => _virtualDisk.ControllerKey;

        [ActivityOutput("Unit Number")]
        [ActivityFilter("Unit Number", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public int? UnitNumber => _virtualDisk.UnitNumber;

        /// <summary>
        /// The boolean filters are restricted to True or False and offer equality relations only;
        /// the published values may be absent.
        /// </summary>
        [ActivityOutput("Connected")]
        [ActivityFilter("Connected", Relations = BoolRelations, Options = "True,False")]
        public bool? Connected => _virtualDisk.Connected;

        [ActivityOutput("Start Connected")]
        [ActivityFilter("Start Connected", Relations = BoolRelations, Options = "True,False")]
        public bool? StartConnected => _virtualDisk.StartConnected;

        [ActivityOutput("Allow Connect Guest Control")]
        [ActivityFilter("Allow Connect Guest Control", Relations = BoolRelations, Options = "True,False")]
        public bool? AllowConnectGuestControl => _virtualDisk.AllowConnectGuestControl;

        /// <summary>
        /// Options restrict the filter value to the four listed connection states.
        /// </summary>
        [ActivityOutput("ConnectStatus")]
        [ActivityFilter("ConnectStatus", Relations = (Relation)32262, Options = "ok,recoverableError,unrecoverableError,untried")]
        public string ConnectStatus => _virtualDisk.ConnectStatus;

        [ActivityOutput("Label")]
        [ActivityFilter("Label", Relations = (Relation)32262)]
        public string Label => _virtualDisk.Label;

        [ActivityOutput("Summary")]
        [ActivityFilter("Summary", Relations = (Relation)32262)]
        public string Summary => _virtualDisk.Summary; 
        #endregion
        #region Virtual Disk
        /// <summary>
        /// Capacity allows range filters. For example, Capacity (Bytes) greater than 10737418240
        /// matches disks larger than 10 GiB.
        /// </summary>
        [ActivityOutput("Capacity (Bytes)")]
        [ActivityFilter("Capacity (Bytes)", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public long? CapacityInBytes => _virtualDisk.CapacityInBytes;

        /// <summary>
        /// The disk fields below are strings that share the relation set used for the device
        /// strings.
        /// </summary>
        [ActivityOutput("Disk Mode")]
        [ActivityFilter("Disk Mode", Relations = (Relation)32262)]
        public string DiskMode => _virtualDisk.DiskMode;

        [ActivityOutput("Disk Object ID")]
        [ActivityFilter("Disk Object ID", Relations = (Relation)32262)]
        public string DiskObjectId => _virtualDisk.DiskObjectId;

        [ActivityOutput("Disk Type")]
        [ActivityFilter("Disk Type", Relations = (Relation)32262)]
        public string DiskType => _virtualDisk.DiskType;

        [ActivityOutput("UUID")]
        [ActivityFilter("UUID", Relations = (Relation)32262)]
        public string Uuid => _virtualDisk.Uuid;

        [ActivityOutput("Backing Device Name")]
        [ActivityFilter("Backing Device Name", Relations = (Relation)32262)]
        public string BackingDeviceName => _virtualDisk.BackingDeviceName;

        [ActivityOutput("Backing Object ID")]
        [ActivityFilter("Backing Object ID", Relations = (Relation)32262)]
        public string BackingObjectId => _virtualDisk.BackingObjectId;

        /// <summary>
        /// The datastore reference is published as a MOR string, and with no InternalAttribute it
        /// has no internal type recorded.
        /// </summary>
        [ActivityOutput("Datastore (MOR)")]
        [ActivityFilter("Datastore (MOR)", Relations = (Relation)32262)]
        public string DatastoreMor => _virtualDisk.DatastoreMor;

        [ActivityOutput("File Name")]
        [ActivityFilter("File Name", Relations = (Relation)32262)]
        public string FileName => _virtualDisk.FileName;

        /// <summary>
        /// This field is published and filtered as "Disk Provisioning", not by its property name
        /// Provision, because lookups and runbooks use the display name.
        /// </summary>
        [ActivityOutput("Disk Provisioning")]
        [ActivityFilter("Disk Provisioning", Relations = (Relation)32262)]
        public string Provision => _virtualDisk.Provision;

        [ActivityOutput("Compatibility Mode")]
        [ActivityFilter("Compatibility Mode", Relations = (Relation)32262)]
        public string CompatibilityMode => _virtualDisk.CompatibilityMode; 
        #endregion
    }
}
