/*
 * Implements the desktop group query activity. ExecuteCommand passes the activity command and both
 * binding lists to GetDesktopGroups on the XenDesktop core. It wraps the returned PowerShell
 * object collection in a DesktopGroupPublisher that gets the same output bindings, so the
 * properties declared here are the ones published. Both binding lists are static iterator
 * properties, so every read runs the yield sequence again and builds new binding objects in the
 * declared order. The gateway and logger are only handed to the base class.
 */
using System.Collections.Generic;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    /// <summary>
    /// Handler with no state of its own; it uses the XenDesktop member inherited from
    /// CmdHandlerBase to run the query.
    /// </summary>
    public class GetDesktopGroupCmdHandler: CmdHandlerBase
    {
        public GetDesktopGroupCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        /// <summary>
        /// Returns the result without publishing it; nothing reaches the activity response until
        /// the caller invokes Publish on the returned object.
        /// </summary>
        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            // OutputBindings is read twice, so the query call and the publisher each enumerate the
            // list separately; editing the list changes what both of them receive.
            return new DesktopGroupPublisher(XenDesktop.GetDesktopGroups(InputBindings, OutputBindings, command), OutputBindings);
        }

        /// <summary>
        /// Pairs each parameter name with the activity input label it is bound to. The factory
        /// method used (integer, string, bool or switch) fixes the parameter's kind, and entries
        /// are yielded in the order written.
        /// </summary>
        static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.IntegerParameter("Uid").To("UID");
                yield return BindInput.StringParameter("Name").To("Name");
                // Bool parameters here correspond one to one with BoolProperty outputs of the same
                // name further down.
                yield return BindInput.BoolParameter("AutomaticPowerOnForAssigned").To("Automatic Power On For Assigned");
                yield return BindInput.BoolParameter("AutomaticPowerOnForAssignedDuringPeak").To("Automatic Power On For Assigned During Peak");
                yield return BindInput.StringParameter("ColorDepth").To("Color Depth");
                yield return BindInput.StringParameter("DeliveryType").To("Delivery Type");
                yield return BindInput.StringParameter("Description").To("Description");
                yield return BindInput.StringParameter("DesktopKind").To("Desktop Kind");
                yield return BindInput.BoolParameter("Enabled").To("Enabled");
                yield return BindInput.BoolParameter("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindInput.BoolParameter("IsRemotePC").To("Is Remote PC");
                // Metadata is taken as one string on input, while the output side declares both a
                // string Metadata and a MetadataMap.
                yield return BindInput.StringParameter("Metadata").To("Metadata");
                yield return BindInput.StringParameter("MinimumFunctionalLevel").To("Minimum Functional Level");
                // Peak and off-peak settings come in parallel sets. Each set is an integer buffer
                // percent plus action and timeout pairs for disconnect, extended disconnect and
                // log off, and every one is mirrored in the output list.
                yield return BindInput.IntegerParameter("OffPeakBufferSizePercent").To("Off Peak Buffer Size Percent");
                yield return BindInput.StringParameter("OffPeakDisconnectAction").To("Off Peak Disconnect Action");
                yield return BindInput.IntegerParameter("OffPeakDisconnectTimeout").To("Off Peak Disconnect Timeout");
                yield return BindInput.StringParameter("OffPeakExtendedDisconnectAction").To("Off Peak Extended Disconnect Action");
                yield return BindInput.IntegerParameter("OffPeakExtendedDisconnectTimeout").To("Off Peak Extended Disconnect Timeout");
                yield return BindInput.StringParameter("OffPeakLogOffAction").To("Off Peak Log Off Action");
                yield return BindInput.IntegerParameter("OffPeakLogOffTimeout").To("Off Peak Log Off Timeout");
                yield return BindInput.IntegerParameter("PeakBufferSizePercent").To("Peak Buffer Size Percent");
                yield return BindInput.StringParameter("PeakDisconnectAction").To("Peak Disconnect Action");
                yield return BindInput.IntegerParameter("PeakDisconnectTimeout").To("Peak Disconnect Timeout");
                yield return BindInput.StringParameter("PeakExtendedDisconnectAction").To("Peak Extended Disconnect Action");
                yield return BindInput.IntegerParameter("PeakExtendedDisconnectTimeout").To("Peak Extended Disconnect Timeout");
                yield return BindInput.StringParameter("PeakLogOffAction").To("Peak Log Off Action");
                yield return BindInput.IntegerParameter("PeakLogOffTimeout").To("Peak Log Off Timeout");
                yield return BindInput.StringParameter("PublishedName").To("Published Name");
                yield return BindInput.StringParameter("ScopeId").To("Scope ID");
                yield return BindInput.StringParameter("ScopeName").To("Scope Name");
                yield return BindInput.BoolParameter("SecureIcaRequired").To("Secure ICA Required");
                yield return BindInput.StringParameter("SessionSupport").To("Session Support");
                yield return BindInput.BoolParameter("ShutdownDesktopsAfterUse").To("Shutdown Desktops After Use");
                yield return BindInput.StringParameter("Tag").To("Tag");
                yield return BindInput.StringParameter("TimeZone").To("Time Zone");
                yield return BindInput.IntegerParameter("TotalApplications").To("Total Applications");
                yield return BindInput.BoolParameter("TurnOnAddedMachine").To("Turn On Added Machine");
                yield return BindInput.StringParameter("UUID").To("UUID");
                // Of these five UID parameters, all but RemotePCCatalogUid are also declared as
                // outputs below.
                yield return BindInput.IntegerParameter("ApplicationUid").To("Application UID");
                yield return BindInput.IntegerParameter("TagUid").To("Tag UID");
                yield return BindInput.IntegerParameter("PowerTimeSchemeUid").To("Power Time Scheme UID");
                yield return BindInput.IntegerParameter("MachineConfigurationUid").To("Machine Configuration UID");
                yield return BindInput.IntegerParameter("RemotePCCatalogUid").To("Remote PC Catalog UID");
                // ReturnTotalRecordCount is the only switch-kind binding. None of it,
                // MaxRecordCount, Skip, SortBy or Property has a counterpart in the output list.
                yield return BindInput.SwitchParameter("ReturnTotalRecordCount").To("Return Total Record Count");
                yield return BindInput.IntegerParameter("MaxRecordCount").To("Max Record Count");
                yield return BindInput.IntegerParameter("Skip").To("Skip");
                yield return BindInput.StringParameter("SortBy").To("Sort By");
                yield return BindInput.StringParameter("Property").To("Property");
            }
        }

        /// <summary>
        /// Pairs each desktop group property name with its published label. The same sequence is
        /// given to GetDesktopGroups and to DesktopGroupPublisher, whose Publish then adds Desktop
        /// Group Count on its own.
        /// </summary>
        static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                // The entries run alphabetically by property name up to UUID. After that come
                // eight entries, Metadata through MachineConfigurationUid, that repeat input
                // parameters.
                yield return BindOutput.BoolProperty("AutomaticPowerOnForAssigned").To("Automatic Power On For Assigned");
                yield return BindOutput.BoolProperty("AutomaticPowerOnForAssignedDuringPeak").To("Automatic Power On For Assigned During Peak");
                yield return BindOutput.StringProperty("ColorDepth").To("Color Depth");
                // Multi-valued properties use dedicated kinds: IntegerArrayProperty for the UID
                // arrays, ListProperty for collections such as Tags and Scopes, and MapProperty
                // for MetadataMap.
                yield return BindOutput.IntegerArrayProperty("ConfigurationSlotUids").To("Configuration Slot UIDs");
                yield return BindOutput.StringProperty("DeliveryType").To("Delivery Type");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.StringProperty("DesktopKind").To("Desktop Kind");
                // The Desktops* counters, together with Sessions, TotalDesktops, IconUid and
                // ConfigurationSlotUids, have no input binding above and appear only as outputs.
                yield return BindOutput.IntegerProperty("DesktopsAvailable").To("Desktops Available");
                yield return BindOutput.IntegerProperty("DesktopsDisconnected").To("Desktops Disconnected");
                yield return BindOutput.IntegerProperty("DesktopsInUse").To("Desktops In Use");
                yield return BindOutput.IntegerProperty("DesktopsNeverRegistered").To("Desktops Never Registered");
                yield return BindOutput.IntegerProperty("DesktopsPreparing").To("Desktops Preparing");
                yield return BindOutput.IntegerProperty("DesktopsUnregistered").To("Desktops Unregistered");
                yield return BindOutput.BoolProperty("Enabled").To("Enabled");
                yield return BindOutput.IntegerProperty("IconUid").To("Icon UID");
                yield return BindOutput.BoolProperty("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindOutput.BoolProperty("IsRemotePC").To("Is Remote PC");
                yield return BindOutput.ListProperty("MachineConfigurationNames").To("Machine Configuration Names");
                yield return BindOutput.IntegerArrayProperty("MachineConfigurationUids").To("Machine Configuration UIDs");
                // MetadataMap is the only map-kind output; the plain Metadata string is declared
                // separately near the end.
                yield return BindOutput.MapProperty("MetadataMap").To("Metadata Map");
                yield return BindOutput.StringProperty("MinimumFunctionalLevel").To("Minimum Functional Level");
                yield return BindOutput.StringProperty("Name").To("Name");
                yield return BindOutput.IntegerProperty("OffPeakBufferSizePercent").To("Off Peak Buffer Size Percent");
                yield return BindOutput.StringProperty("OffPeakDisconnectAction").To("Off Peak Disconnect Action");
                yield return BindOutput.IntegerProperty("OffPeakDisconnectTimeout").To("Off Peak Disconnect Timeout");
                yield return BindOutput.StringProperty("OffPeakExtendedDisconnectAction").To("Off Peak Extended Disconnect Action");
                yield return BindOutput.IntegerProperty("OffPeakExtendedDisconnectTimeout").To("Off Peak Extended Disconnect Timeout");
                yield return BindOutput.StringProperty("OffPeakLogOffAction").To("Off Peak Log Off Action");
                yield return BindOutput.IntegerProperty("OffPeakLogOffTimeout").To("Off Peak Log Off Timeout");
                yield return BindOutput.IntegerProperty("PeakBufferSizePercent").To("Peak Buffer Size Percent");
                yield return BindOutput.StringProperty("PeakDisconnectAction").To("Peak Disconnect Action");
                yield return BindOutput.IntegerProperty("PeakDisconnectTimeout").To("Peak Disconnect Timeout");
                yield return BindOutput.StringProperty("PeakExtendedDisconnectAction").To("Peak Extended Disconnect Action");
                yield return BindOutput.IntegerProperty("PeakExtendedDisconnectTimeout").To("Peak Extended Disconnect Timeout");
                yield return BindOutput.StringProperty("PeakLogOffAction").To("Peak Log Off Action");
                yield return BindOutput.IntegerProperty("PeakLogOffTimeout").To("Peak Log Off Timeout");
                yield return BindOutput.ListProperty("ProtocolPriority").To("Protocol Priority");
                yield return BindOutput.StringProperty("PublishedName").To("Published Name");
                yield return BindOutput.ListProperty("Scopes").To("Scopes");
                yield return BindOutput.BoolProperty("SecureIcaRequired").To("Secure ICA Required");
                yield return BindOutput.IntegerProperty("Sessions").To("Sessions");
                yield return BindOutput.StringProperty("SessionSupport").To("Session Support");
                yield return BindOutput.BoolProperty("ShutdownDesktopsAfterUse").To("Shutdown Desktops After Use");
                yield return BindOutput.ListProperty("Tags").To("Tags");
                yield return BindOutput.StringProperty("TimeZone").To("Time Zone");
                yield return BindOutput.IntegerProperty("TotalApplications").To("Total Applications");
                yield return BindOutput.IntegerProperty("TotalDesktops").To("Total Desktops");
                yield return BindOutput.BoolProperty("TurnOnAddedMachine").To("Turn On Added Machine");
                // Uid and UUID come out under the same labels as their input parameters, UID and
                // UUID.
                yield return BindOutput.IntegerProperty("Uid").To("UID");
                yield return BindOutput.StringProperty("UUID").To("UUID");
                // Metadata, ScopeId, ScopeName and Tag repeat string inputs from the list above,
                // next to the map and list outputs MetadataMap, Scopes and Tags.
                yield return BindOutput.StringProperty("Metadata").To("Metadata");
                yield return BindOutput.StringProperty("ScopeId").To("Scope ID");
                yield return BindOutput.StringProperty("ScopeName").To("Scope Name");
                yield return BindOutput.StringProperty("Tag").To("Tag");
                // MachineConfigurationUid here is a single integer, distinct from the
                // MachineConfigurationUids array declared earlier.
                yield return BindOutput.IntegerProperty("ApplicationUid").To("Application UID");
                yield return BindOutput.IntegerProperty("TagUid").To("Tag UID");
                yield return BindOutput.IntegerProperty("PowerTimeSchemeUid").To("Power Time Scheme UID");
                yield return BindOutput.IntegerProperty("MachineConfigurationUid").To("Machine Configuration UID");
            }
        }
    }
}
