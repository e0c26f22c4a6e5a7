/*
 * Fetches machine catalogs through the PowerShell gateway for an Orchestrator activity and
 * publishes the results. ExecuteCommand hands the input bindings, the output bindings and the
 * activity command to XenDesktop.GetMachineCatalogs. It then wraps the returned PsObjectCollection
 * in a MachineCatalogPublisher that carries the same output bindings. The publisher runs the base
 * publishing step first and then adds a catalog count.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    using System.Collections.Generic;
    using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
    using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
    using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    
    /// <summary>
    /// Adds only command execution and the two binding lists to CmdHandlerBase, so the gateway and
    /// logger handling live in the base class.
    /// </summary>
    public class GetMachineCatalogCmdHandler : CmdHandlerBase
    {
        /// <summary>
        /// Keeps no state of its own and passes the gateway and logger straight to the base
        /// constructor.
        /// </summary>
        public GetMachineCatalogCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        /// <summary>
        /// OutputBindings is read twice here. Because its getter is an iterator, each read builds a
        /// fresh sequence, so the query and the publisher can each enumerate the full list
        /// independently.
        /// </summary>
        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            // The collection returned by GetMachineCatalogs goes to the publisher unchanged. Any
            // filtering by the input values happens inside that call, not here.
            return new MachineCatalogPublisher(XenDesktop.GetMachineCatalogs(InputBindings, OutputBindings, command), OutputBindings);
        }
        
        /// <summary>
        /// Each binding pairs the name given to the typed factory with the label passed to To. The
        /// getter re-runs on every enumeration and yields the bindings in the order written, so a
        /// new entry takes effect wherever it is placed in the list.
        /// </summary>
        static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.IntegerParameter("Uid").To("UID");
                yield return BindInput.StringParameter("Name").To("Name");
                yield return BindInput.StringParameter("AllocationType").To("Allocation Type");
                yield return BindInput.IntegerParameter("AssignedCount").To("Assigned Count");
                yield return BindInput.IntegerParameter("AvailableAssignedCount").To("Available Assigned Count");
                yield return BindInput.IntegerParameter("AvailableCount").To("Available Count");
                yield return BindInput.IntegerParameter("AvailableUnassignedCount").To("Available Unassigned Count");
                yield return BindInput.StringParameter("Description").To("Description");
                yield return BindInput.IntegerParameter("HypervisorConnectionUid").To("Hypervisor Connection UID");
                yield return BindInput.BoolParameter("IsRemotePC").To("Is Remote PC");
                yield return BindInput.BoolParameter("MachinesArePhysical").To("Machines Are Physical");
                yield return BindInput.StringParameter("Metadata").To("Metadata");
                yield return BindInput.StringParameter("MinimumFunctionalLevel").To("Minimum Functional Level");
                yield return BindInput.StringParameter("PersistUserChanges").To("Persist User Changes");
                yield return BindInput.StringParameter("ProvisioningSchemeId").To("Provisioning Scheme ID");
                yield return BindInput.StringParameter("ProvisioningType").To("Provisioning Type");
                yield return BindInput.StringParameter("PvsAddress").To("Pvs Address");
                yield return BindInput.StringParameter("PvsDomain").To("Pvs Domain");
                yield return BindInput.IntegerParameter("RemotePCDesktopGroupPriority").To("Remote PC Desktop Group Priority");
                yield return BindInput.IntegerParameter("RemotePCDesktopGroupUid").To("Remote PC Desktop Group UID");
                yield return BindInput.StringParameter("ScopeId").To("Scope ID");
                yield return BindInput.StringParameter("ScopeName").To("Scope Name");
                yield return BindInput.StringParameter("SessionSupport").To("Session Support");
                yield return BindInput.IntegerParameter("UnassignedCount").To("Unassigned Count");
                yield return BindInput.IntegerParameter("UsedCount").To("Used Count");
                yield return BindInput.StringParameter("UUID").To("UUID");
                // MachineUid is bound on both the input and output sides, so a catalog lookup by
                // machine can also be read back from the results.
                yield return BindInput.IntegerParameter("MachineUid").To("Machine UID");
                // This is a switch parameter rather than a bool, so it is bound with
                // SwitchParameter, unlike the bool inputs above.
                yield return BindInput.SwitchParameter("ReturnTotalRecordCount").To("Return Total Record Count");
                // MaxRecordCount, Skip and SortBy are bound as plain parameters like the filter
                // values, so paging and ordering travel through the same binding list.
                yield return BindInput.IntegerParameter("MaxRecordCount").To("Max Record Count");
                yield return BindInput.IntegerParameter("Skip").To("Skip");
                yield return BindInput.StringParameter("SortBy").To("Sort By");
                yield return BindInput.StringParameter("Property").To("Property");
            }
        }

        /// <summary>
        /// These bindings map properties of the returned objects to published data labels. Their
        /// order does not follow the input list; for example, Name appears here after
        /// MinimumFunctionalLevel.
        /// </summary>
        static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("AllocationType").To("Allocation Type");
                yield return BindOutput.IntegerProperty("AssignedCount").To("Assigned Count");
                yield return BindOutput.IntegerProperty("AvailableAssignedCount").To("Available Assigned Count");
                yield return BindOutput.IntegerProperty("AvailableCount").To("Available Count");
                yield return BindOutput.IntegerProperty("AvailableUnassignedCount").To("Available Unassigned Count");
                yield return BindOutput.StringProperty("Description").To("Description");
                // On the input side HypervisorConnectionUid is an integer parameter, but here it
                // is published as a string property.
                yield return BindOutput.StringProperty("HypervisorConnectionUid").To("Hypervisor Connection UID");
                yield return BindOutput.BoolProperty("IsRemotePC").To("Is Remote PC");
                yield return BindOutput.BoolProperty("MachinesArePhysical").To("Machines Are Physical");
                // Metadata is exposed in two forms: as a map here, and as the string property
                // further down.
                yield return BindOutput.MapProperty("MetadataMap").To("Metadata Map");
                yield return BindOutput.StringProperty("MinimumFunctionalLevel").To("Minimum Functional Level");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.StringProperty("PersistUserChanges").To("Persist User Changes");
                yield return BindOutput.StringProperty("ProvisioningSchemeId").To("Provisioning Scheme ID");
                yield return BindOutput.StringProperty("ProvisioningType").To("Provisioning Type");
                yield return BindOutput.StringProperty("PvsAddress").To("Pvs Address");
                yield return BindOutput.StringProperty("PvsDomain").To("Pvs Domain");
                // The plural array properties and the singular RemotePCDesktopGroupPriority and
                // RemotePCDesktopGroupUid properties further down are separate bindings. Removing
                // one form does not affect the other.
                yield return BindOutput.IntegerArrayProperty("RemotePCDesktopGroupPriorities").To("Remote PC Desktop Group Priorities");
                yield return BindOutput.IntegerArrayProperty("RemotePCDesktopGroupUids").To("Remote PC Desktop Group UIDs");
                // Scopes is published as a list, alongside the separate ScopeId and ScopeName
                // string properties.
                yield return BindOutput.ListProperty("Scopes").To("Scopes");
                yield return BindOutput.StringProperty("SessionSupport").To("Session Support");                
                yield return BindOutput.IntegerProperty("Uid").To("UID");                
                yield return BindOutput.IntegerProperty("UnassignedCount").To("Unassigned Count");
                yield return BindOutput.IntegerProperty("UsedCount").To("Used Count");
                yield return BindOutput.StringProperty("UUID").To("UUID");
                yield return BindOutput.StringProperty("Metadata").To("Metadata");
                yield return BindOutput.IntegerProperty("RemotePCDesktopGroupPriority").To("Remote PC Desktop Group Priority");
                yield return BindOutput.IntegerProperty("RemotePCDesktopGroupUid").To("Remote PC Desktop Group UID");
                yield return BindOutput.StringProperty("ScopeId").To("Scope ID");
                yield return BindOutput.StringProperty("ScopeName").To("Scope Name");                
                yield return BindOutput.IntegerProperty("MachineUid").To("Machine UID");
            }
        }
    }
}
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    /// <summary>
    /// Publishes each returned catalog through the shared XenDesktop publisher logic and adds one
    /// summary value of its own.
    /// </summary>
    public class MachineCatalogPublisher : XenDesktopPsObjectPublisher
    {
        /// <summary>
        /// Passes both the collection and the bindings to the base class, which keeps them for
        /// publishing.
        /// </summary>
        public MachineCatalogPublisher(PsObjectCollection psObjects, System.Collections.Generic.IEnumerable<OutputBinding> outputBindings) : base(psObjects, outputBindings)
        {
        }

        /// <summary>
        /// base.Publish runs before the count is added, so the catalog data is written first.
        /// </summary>
        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);
            // Publishes the base class's ItemCount under the label Machine Catalog Count.
            response.Publish("Machine Catalog Count", ItemCount);
        }
    }
}
