/*
 * Exposes one vSphere virtual device to Orchestrator as published data by forwarding each property
 * get to the wrapped device. Attributes set each field's published name and the relations a filter
 * may use. Unlike ComputeResourceAd, no field carries InternalAttribute, so ActivityData's
 * internal lookups have no mapping for this type.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class DeviceAd : ActivityData, IVsphereDevice
    {
        /// <summary>
        /// This must not be null, because it is stored unchecked and read on every property access.
        /// </summary>
        private readonly IVsphereDevice _device;

        public DeviceAd(IVsphereDevice device)
        {
            _device = device;
        }

        [ActivityOutput("Type")]
        [ActivityFilter("Type", Relations = (Relation)32262)]
        public string Type => _device.Type;

        [ActivityOutput("Backing Type")]
        [ActivityFilter("Backing Type", Relations = (Relation)32262)]
        public string BackingType => _device.BackingType;

        /// <summary>
        /// The integer keys allow all six comparisons, so a filter such as Key greater or equal
        /// 2000 works. Key is never null, while ControllerKey and UnitNumber may be.
        /// </summary>
        [ActivityOutput("Key")]
        [ActivityFilter("Key", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public int Key => _device.Key;

        [ActivityOutput("Controller Key")]
        [ActivityFilter("Controller Key", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public int? ControllerKey => _device.ControllerKey;

        [ActivityOutput("Unit Number")]
        [ActivityFilter("Unit Number", Relations = Relation.Equals | Relation.NotEquals | Relation.GreaterOrEqual | Relation.GreaterThan | Relation.LessOrEqual | Relation.LessThan)]
        public int? UnitNumber => _device.UnitNumber;

        /// <summary>
        /// The boolean filters offer a fixed True or False choice with equality relations only. The
        /// published value is nullable, so it may be absent.
        /// </summary>
        [ActivityOutput("Connected")]
        [ActivityFilter("Connected", Relations = BoolRelations, Options = "True,False")]
        public bool? Connected => _device.Connected;

        [ActivityOutput("Start Connected")]
        [ActivityFilter("Start Connected", Relations = BoolRelations, Options = "True,False")]
        public bool? StartConnected => _device.StartConnected;

        [ActivityOutput("Allow Connect Guest Control")]
        [ActivityFilter("Allow Connect Guest Control", Relations = BoolRelations, Options = "True,False")]
        public bool? AllowConnectGuestControl => _device.AllowConnectGuestControl;

        /// <summary>
        /// Options restrict the filter value to these four status strings.
        /// </summary>
        [ActivityOutput("ConnectStatus")]
        [ActivityFilter("ConnectStatus", Relations = (Relation)32262, Options = "ok,recoverableError,unrecoverableError,untried")]
        public string ConnectStatus => _device.ConnectStatus;

        [ActivityOutput("Label")]
        [ActivityFilter("Label", Relations = (Relation)32262)]
        public string Label => _device.Label;

        [ActivityOutput("Summary")]
        [ActivityFilter("Summary", Relations = (Relation)32262)]
        public string Summary => _device.Summary;
    }
}
