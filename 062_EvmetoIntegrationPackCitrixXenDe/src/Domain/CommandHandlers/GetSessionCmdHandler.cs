/*
 * Runs the session query for one activity. ExecuteCommand hands the command, together with the
 * input and output binding lists, to XenDesktop.GetSessions and wraps the returned collection in a
 * SessionPublisher, which publishes the results through the same output bindings and then adds a
 * session count. The input list pairs each filter or paging parameter name with the activity
 * property label it is read from. The output list pairs each session property name with the label
 * it is published under. Both lists are static iterator properties, so nothing is built until they
 * are enumerated, and each read starts a fresh sequence.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    /// <summary>
    /// There is no Validate or ResolveInputs override here, so whatever the base class does for
    /// those steps is all that runs before ExecuteCommand, and every filter stays optional at this
    /// level.
    /// </summary>
    public class GetSessionCmdHandler : CmdHandlerBase
    {
        public GetSessionCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        /// <summary>
        /// OutputBindings is read twice here, once for the query and once for the publisher.
        /// Because it is an iterator, each read runs the iterator body again and calls the
        /// BindOutput factories anew rather than sharing one list.
        /// </summary>
        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            // Nothing here catches exceptions, so a failure inside GetSessions passes straight out
            // of ExecuteCommand and no publisher is created.
            return new SessionPublisher(
                XenDesktop.GetSessions(InputBindings, OutputBindings, command),
                OutputBindings);
        }

        /// <summary>
        /// This list has sixty-three bindings, one per yield. The factory chosen (String, Integer,
        /// Bool, DateTime or Switch) sets the kind of value for each name, and To gives the
        /// activity label. Adding a filter means adding one yield line here, and the order of the
        /// lines is the order of enumeration.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // Uid comes first here but sits in alphabetical position in the output list. The
                // two lists are not kept in the same order, so match entries by name, not by
                // position.
                yield return BindInput.IntegerParameter("Uid").To("UID");
                yield return BindInput.StringParameter("AgentVersion").To("Agent Version");
                yield return BindInput.StringParameter("ApplicationInUse").To("Application In Use");
                yield return BindInput.BoolParameter("AutonomouslyBrokered").To("Autonomously Brokered");
                yield return BindInput.IntegerParameter("BrokeringDuration").To("Brokering Duration");
                yield return BindInput.DateTimeParameter("BrokeringTime").To("Brokering Time");
                yield return BindInput.StringParameter("BrokeringUserName").To("Brokering User Name");
                yield return BindInput.StringParameter("BrokeringUserSID").To("Brokering User SID");
                // Here the name and label differ: CatalogName is read from the label Machine
                // Catalog Name, and the output side uses the same pair.
                yield return BindInput.StringParameter("CatalogName").To("Machine Catalog Name");
                yield return BindInput.StringParameter("ClientAddress").To("Client Address");
                yield return BindInput.StringParameter("ClientName").To("Client Name");
                yield return BindInput.StringParameter("ClientVersion").To("Client Version");
                yield return BindInput.StringParameter("ConnectedViaHostName").To("Connected Via Host Name");
                yield return BindInput.StringParameter("ConnectedViaIP").To("Connected Via IP");
                yield return BindInput.StringParameter("ControllerDNSName").To("Controller DNS Name");
                yield return BindInput.StringParameter("DesktopGroupName").To("Desktop Group Name");
                yield return BindInput.IntegerParameter("DesktopGroupUid").To("Desktop Group UID");
                yield return BindInput.StringParameter("DesktopKind").To("Desktop Kind");
                yield return BindInput.StringParameter("DesktopSID").To("Desktop SID");
                yield return BindInput.IntegerParameter("DesktopUid").To("Desktop UID");
                yield return BindInput.StringParameter("DeviceId").To("Device ID");
                yield return BindInput.StringParameter("DNSName").To("DNS Name");
                // EstablishmentDuration is an integer binding here, while the output list binds it
                // as a string. Each list sets its own type, so changing one does not change the
                // other.
                yield return BindInput.IntegerParameter("EstablishmentDuration").To("Establishment Duration");
                yield return BindInput.DateTimeParameter("EstablishmentTime").To("Establishment Time");
                yield return BindInput.StringParameter("HardwareId").To("Hardware ID");
                yield return BindInput.BoolParameter("Hidden").To("Hidden");
                yield return BindInput.StringParameter("HostedMachineName").To("Hosted Machine Name");
                yield return BindInput.StringParameter("HostingServerName").To("Hosting Server Name");
                yield return BindInput.StringParameter("HypervisorConnectionName").To("Hypervisor Connection Name");
                yield return BindInput.BoolParameter("ImageOutOfDate").To("Image Out Of Date");
                yield return BindInput.BoolParameter("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindInput.StringParameter("IPAddress").To("IP Address");
                yield return BindInput.BoolParameter("IsPhysical").To("Is Physical");
                yield return BindInput.StringParameter("LaunchedViaHostName").To("Launched Via Host Name");
                yield return BindInput.StringParameter("LaunchedViaIP").To("Launched Via IP");
                yield return BindInput.StringParameter("MachineName").To("Machine Name");
                yield return BindInput.StringParameter("MachineSummaryState").To("Machine Summary State");
                yield return BindInput.IntegerParameter("MachineUid").To("Machine UID");
                // On input, Metadata is taken as a single string. On output it appears both as the
                // string Metadata and as the map MetadataMap.
                yield return BindInput.StringParameter("Metadata").To("Metadata");
                yield return BindInput.StringParameter("OSType").To("OS Type");
                yield return BindInput.StringParameter("PersistUserChanges").To("Persist User Changes");
                yield return BindInput.StringParameter("PowerState").To("Power State");
                yield return BindInput.StringParameter("Protocol").To("Protocol");
                yield return BindInput.StringParameter("ProvisioningType").To("Provisioning Type");
                yield return BindInput.BoolParameter("SecureIcaActive").To("Secure ICA Active");
                yield return BindInput.IntegerParameter("SessionId").To("Session ID");
                yield return BindInput.StringParameter("SessionKey").To("Session Key");
                yield return BindInput.StringParameter("SessionState").To("Session State");
                yield return BindInput.DateTimeParameter("SessionStateChangeTime").To("Session State Change Time");
                yield return BindInput.StringParameter("SessionSupport").To("Session Support");
                yield return BindInput.StringParameter("SessionType").To("Session Type");
                yield return BindInput.DateTimeParameter("StartTime").To("Start Time");
                yield return BindInput.StringParameter("UserFullName").To("User Full Name");
                yield return BindInput.StringParameter("UserName").To("User Name");
                yield return BindInput.StringParameter("UserSID").To("User SID");
                yield return BindInput.StringParameter("UserUPN").To("User UPN");
                // ApplicationUid and SharedDesktopUid come after the alphabetical block and are
                // integer bindings on this side.
                yield return BindInput.IntegerParameter("ApplicationUid").To("Application UID");
                yield return BindInput.IntegerParameter("SharedDesktopUid").To("Shared Desktop UID");
                // None of these last five bindings has a counterpart in OutputBindings; they shape
                // the query rather than match a session field. ReturnTotalRecordCount is the only
                // switch-type binding in the list.
                yield return BindInput.SwitchParameter("ReturnTotalRecordCount").To("Return Total Record Count");
                yield return BindInput.IntegerParameter("MaxRecordCount").To("Max Record Count");
                yield return BindInput.IntegerParameter("Skip").To("Skip");
                yield return BindInput.StringParameter("SortBy").To("Sort By");
                yield return BindInput.StringParameter("Property").To("Property");
            }
        }

        /// <summary>
        /// This list has sixty-one bindings. Three have no input counterpart: ApplicationsInUse,
        /// MetadataMap and SmartAccessTags, which are also the only list- and map-valued bindings.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("AgentVersion").To("Agent Version");
                // ApplicationsInUse is the only multi-word label written without spaces. It is
                // separate from the string binding ApplicationInUse near the end, so the two
                // publish under different labels.
                yield return BindOutput.ListProperty("ApplicationsInUse").To("ApplicationsInUse");
                yield return BindOutput.BoolProperty("AutonomouslyBrokered").To("Autonomously Brokered");
                yield return BindOutput.IntegerProperty("BrokeringDuration").To("Brokering Duration");
                yield return BindOutput.DateTimeProperty("BrokeringTime").To("Brokering Time");
                yield return BindOutput.StringProperty("BrokeringUserName").To("Brokering User Name");
                yield return BindOutput.StringProperty("BrokeringUserSID").To("Brokering User SID");
                yield return BindOutput.StringProperty("CatalogName").To("Machine Catalog Name");
                yield return BindOutput.StringProperty("ClientAddress").To("Client Address");
                yield return BindOutput.StringProperty("ClientName").To("Client Name");
                yield return BindOutput.StringProperty("ClientVersion").To("Client Version");
                yield return BindOutput.StringProperty("ConnectedViaHostName").To("Connected Via Host Name");
                yield return BindOutput.StringProperty("ConnectedViaIP").To("Connected Via IP");
                yield return BindOutput.StringProperty("ControllerDNSName").To("Controller DNS Name");
                yield return BindOutput.StringProperty("DesktopGroupName").To("Desktop Group Name");
                yield return BindOutput.IntegerProperty("DesktopGroupUid").To("Desktop Group UID");
                yield return BindOutput.StringProperty("DesktopKind").To("Desktop Kind");
                yield return BindOutput.StringProperty("DesktopSID").To("Desktop SID");
                yield return BindOutput.IntegerProperty("DesktopUid").To("Desktop UID");
                yield return BindOutput.StringProperty("DeviceId").To("Device ID");
                yield return BindOutput.StringProperty("DNSName").To("DNS Name");
                yield return BindOutput.StringProperty("EstablishmentDuration").To("Establishment Duration");
                yield return BindOutput.DateTimeProperty("EstablishmentTime").To("Establishment Time");
                yield return BindOutput.StringProperty("HardwareId").To("Hardware ID");
                yield return BindOutput.BoolProperty("Hidden").To("Hidden");
                yield return BindOutput.StringProperty("HostedMachineName").To("Hosted Machine Name");
                yield return BindOutput.StringProperty("HostingServerName").To("Hosting Server Name");
                yield return BindOutput.StringProperty("HypervisorConnectionName").To("Hypervisor Connection Name");
                yield return BindOutput.BoolProperty("ImageOutOfDate").To("Image Out Of Date");
                yield return BindOutput.BoolProperty("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindOutput.StringProperty("IPAddress").To("IP Address");
                yield return BindOutput.BoolProperty("IsPhysical").To("Is Physical");
                yield return BindOutput.StringProperty("LaunchedViaHostName").To("Launched Via Host Name");
                yield return BindOutput.StringProperty("LaunchedViaIP").To("Launched Via IP");
                yield return BindOutput.StringProperty("MachineName").To("Machine Name");
                yield return BindOutput.StringProperty("MachineSummaryState").To("Machine Summary State");
                yield return BindOutput.IntegerProperty("MachineUid").To("Machine UID");
                // MetadataMap is the only map-valued binding. It is published alongside the plain
                // Metadata string near the end of the list.
                yield return BindOutput.MapProperty("MetadataMap").To("Metadata Map");
                yield return BindOutput.StringProperty("OSType").To("OS Type");
                yield return BindOutput.StringProperty("PersistUserChanges").To("Persist User Changes");
                yield return BindOutput.StringProperty("PowerState").To("Power State");
                yield return BindOutput.StringProperty("Protocol").To("Protocol");
                yield return BindOutput.StringProperty("ProvisioningType").To("Provisioning Type");
                yield return BindOutput.BoolProperty("SecureIcaActive").To("Secure ICA Active");
                yield return BindOutput.IntegerProperty("SessionId").To("Session ID");
                yield return BindOutput.StringProperty("SessionKey").To("Session Key");
                yield return BindOutput.StringProperty("SessionState").To("Session State");
                yield return BindOutput.DateTimeProperty("SessionStateChangeTime").To("Session State Change Time");
                yield return BindOutput.StringProperty("SessionSupport").To("Session Support");
                yield return BindOutput.StringProperty("SessionType").To("Session Type");
                // SmartAccessTags is output only; this handler offers no filter on it because
                // InputBindings has no matching entry.
                yield return BindOutput.ListProperty("SmartAccessTags").To("Smart Access Tags");
                yield return BindOutput.DateTimeProperty("StartTime").To("Start Time");
                yield return BindOutput.IntegerProperty("Uid").To("UID");
                yield return BindOutput.StringProperty("UserFullName").To("User Full Name");
                yield return BindOutput.StringProperty("UserName").To("User Name");
                yield return BindOutput.StringProperty("UserSID").To("User SID");
                yield return BindOutput.StringProperty("UserUPN").To("User UPN");
                // The last four bindings follow the alphabetical block. ApplicationUid and
                // SharedDesktopUid are published as strings here, although InputBindings reads
                // them as integers.
                yield return BindOutput.StringProperty("ApplicationInUse").To("Application In Use");
                yield return BindOutput.StringProperty("Metadata").To("Metadata");
                yield return BindOutput.StringProperty("ApplicationUid").To("Application UID");
                yield return BindOutput.StringProperty("SharedDesktopUid").To("Shared Desktop UID");
            }
        }
    }
}
