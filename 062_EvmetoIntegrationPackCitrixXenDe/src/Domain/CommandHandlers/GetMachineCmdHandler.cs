/*
 * Handles a command that fetches machine records. ExecuteCommand passes two static binding lists
 * and the incoming command to the inherited XenDesktop member's GetMachines, then wraps what comes
 * back in a MachinePublisher. The input list pairs each command parameter name with a spaced,
 * human-readable label and a value type. The output list does the same for the properties read
 * from returned records. The output list goes to both GetMachines and the publisher, so fetching
 * and publishing work from the same property set. Neither list is stored; iterators rebuild both
 * each time they are read.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    /// <summary>
    /// The handler has no fields of its own. The gateway and logger go straight to CmdHandlerBase,
    /// and all per-call data arrives through the command argument of ExecuteCommand, so one
    /// instance carries nothing from one call to the next.
    /// </summary>
    public class GetMachineCmdHandler : CmdHandlerBase
    {
        /// <summary>
        /// Forwards both dependencies unchanged to CmdHandlerBase. This class keeps no references
        /// to them, so anything that needs the gateway or logger must reach them through the base
        /// class.
        /// </summary>
        public GetMachineCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        /// <summary>
        /// Builds the result in one expression. GetMachines receives the command together with both
        /// binding sequences, and its result plus the output bindings go into a new
        /// MachinePublisher, returned as the IPsObjectPublisher. OutputBindings is an iterator
        /// property, so its two reads here give two separate enumerables with the same content, not
        /// one shared instance. Nothing is caught, so any exception from GetMachines or the
        /// publisher constructor reaches the caller.
        /// </summary>
        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            return new MachinePublisher(XenDesktop.GetMachines(InputBindings, OutputBindings, command), OutputBindings);
        }

        /// <summary>
        /// Declares every parameter the command may carry, each as
        /// BindInput.&lt;Type&gt;Parameter(name).To(label). The factory method fixes the value
        /// kind, for example IntegerParameter for Uid or DateTimeParameter for LastConnectionTime.
        /// As a yield-return iterator, the body runs lazily and again on every enumeration,
        /// producing bindings in the order written only as a consumer walks the sequence.
        /// </summary>
        private static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                // Uid and MachineName head this list, while in OutputBindings they sit in
                // alphabetical position further down. The two lists are ordered independently, so
                // moving an entry in one leaves the other untouched.
                yield return BindInput.IntegerParameter("Uid").To("UID");
                yield return BindInput.StringParameter("MachineName").To("Machine Name");
                yield return BindInput.StringParameter("AgentVersion").To("Agent Version");
                yield return BindInput.StringParameter("AllocationType").To("Allocation Type");
                yield return BindInput.StringParameter("ApplicationInUse").To("Application In Use");
                yield return BindInput.StringParameter("AssignedClientName").To("Assigned Client Name");
                yield return BindInput.StringParameter("AssignedIPAddress").To("Assigned IP Address");
                yield return BindInput.StringParameter("AssociatedUserFullName").To("Associated User Full Name");
                yield return BindInput.StringParameter("AssociatedUserName").To("Associated User Name");
                yield return BindInput.StringParameter("AssociatedUserSID").To("Associated User SID");
                yield return BindInput.StringParameter("AssociatedUserUPN").To("Associated User UPN");
                // Labels are not always the name with spaces added. CatalogName becomes "Machine
                // Catalog Name" and CatalogUid becomes "Machine Catalog UID", so a search for a
                // label's words will not always find its parameter name.
                yield return BindInput.StringParameter("CatalogName").To("Machine Catalog Name");
                yield return BindInput.IntegerParameter("CatalogUid").To("Machine Catalog UID");
                yield return BindInput.StringParameter("CatalogUUID").To("Machine Catalog UUID");
                yield return BindInput.StringParameter("ColorDepth").To("Color Depth");
                yield return BindInput.StringParameter("ControllerDNSName").To("Controller DNS Name");
                yield return BindInput.StringParameter("DeliveryType").To("Delivery Type");
                yield return BindInput.StringParameter("Description").To("Description");
                yield return BindInput.StringParameter("DesktopCondition").To("Desktop Condition");
                yield return BindInput.StringParameter("DesktopGroupName").To("Desktop Group Name");
                // DesktopGroupUid is bound as an integer here but as a string property in
                // OutputBindings. Each list declares its own types, so changing the type on one
                // side does not change the other.
                yield return BindInput.IntegerParameter("DesktopGroupUid").To("Desktop Group UID");
                yield return BindInput.StringParameter("DesktopGroupUUID").To("Desktop Group UUID");
                yield return BindInput.StringParameter("DesktopKind").To("Desktop Kind");
                yield return BindInput.IntegerParameter("DesktopUid").To("Desktop UID");
                yield return BindInput.StringParameter("DNSName").To("DNS Name");
                yield return BindInput.StringParameter("FaultState").To("Fault State");
                yield return BindInput.StringParameter("FunctionalLevel").To("Functional Level");
                yield return BindInput.StringParameter("HostedMachineId").To("Hosted Machine ID");
                yield return BindInput.StringParameter("HostedMachineName").To("Hosted Machine Name");
                yield return BindInput.StringParameter("HostingServerName").To("Hosting Server Name");
                yield return BindInput.StringParameter("HypervisorConnectionName").To("Hypervisor Connection Name");
                yield return BindInput.IntegerParameter("HypervisorConnectionUid").To("Hypervisor Connection UID");
                // The name HypHypervisorConnectionUid is kept exactly as written and labelled
                // "Hypervisor Connection UUID". It is typed as a string, unlike the integer
                // HypervisorConnectionUid just above.
                yield return BindInput.StringParameter("HypHypervisorConnectionUid").To("Hypervisor Connection UUID");
                yield return BindInput.IntegerParameter("IconUid").To("Icon UID");
                // BoolParameter entries such as ImageOutOfDate carry a true/false value. They are
                // a separate binding kind from the SwitchParameter used for ReturnTotalRecordCount
                // at the end of the list.
                yield return BindInput.BoolParameter("ImageOutOfDate").To("Image Out Of Date");
                yield return BindInput.BoolParameter("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindInput.StringParameter("IPAddress").To("IP Address");
                yield return BindInput.BoolParameter("IsAssigned").To("Is Assigned");
                yield return BindInput.BoolParameter("IsPhysical").To("Is Physical");
                yield return BindInput.StringParameter("LastConnectionFailure").To("Last Connection Failure");
                // DateTimeParameter is used for the time-stamp fields: LastConnectionTime,
                // LastDeregistrationTime, LastErrorTime, LastHostingUpdateTime, SessionStartTime
                // and SessionStateChangeTime.
                yield return BindInput.DateTimeParameter("LastConnectionTime").To("Last Connection Time");
                yield return BindInput.StringParameter("LastConnectionUser").To("Last Connection User");
                yield return BindInput.StringParameter("LastDeregistrationReason").To("Last Deregistration Reason");
                yield return BindInput.DateTimeParameter("LastDeregistrationTime").To("Last Deregistration Time");
                yield return BindInput.StringParameter("LastErrorReason").To("Last Error Reason");
                yield return BindInput.DateTimeParameter("LastErrorTime").To("Last Error Time");
                yield return BindInput.DateTimeParameter("LastHostingUpdateTime").To("Last Hosting Update Time");
                yield return BindInput.IntegerParameter("LoadIndex").To("Load Index");
                yield return BindInput.StringParameter("MachineInternalState").To("Machine Internal State");
                // Metadata is one string parameter here. The output side exposes both a Metadata
                // string and a MetadataMap map property, so the input form and the output forms do
                // not match one to one.
                yield return BindInput.StringParameter("Metadata").To("Metadata");
                yield return BindInput.StringParameter("OSType").To("OS Type");
                yield return BindInput.StringParameter("OSVersion").To("OS Version");                
                yield return BindInput.StringParameter("PersistUserChanges").To("Persist User Changes");
                yield return BindInput.BoolParameter("PowerActionPending").To("Power Action Pending");
                yield return BindInput.StringParameter("PowerState").To("Power State");
                yield return BindInput.StringParameter("ProvisioningType").To("Provisioning Type");
                yield return BindInput.StringParameter("PublishedApplication").To("Published Application");
                yield return BindInput.StringParameter("PublishedName").To("Published Name");
                yield return BindInput.StringParameter("PvdStage").To("Pvd Stage");
                yield return BindInput.StringParameter("RegistrationState").To("Registration State");
                yield return BindInput.StringParameter("ScheduledReboot").To("Scheduled Reboot");
                yield return BindInput.BoolParameter("SecureIcaRequired").To("Secure ICA Required");
                yield return BindInput.BoolParameter("SessionAutonomouslyBrokered").To("Session Autonomously Brokered");
                yield return BindInput.StringParameter("SessionClientAddress").To("Session Client Address");
                yield return BindInput.StringParameter("SessionClientName").To("Session Client Name");
                yield return BindInput.StringParameter("SessionClientVersion").To("Session Client Version");
                yield return BindInput.StringParameter("SessionConnectedViaHostName").To("Session Connected Via Host Name");
                yield return BindInput.StringParameter("SessionConnectedViaIP").To("Session Connected Via IP");
                yield return BindInput.IntegerParameter("SessionCount").To("Session Count");
                yield return BindInput.StringParameter("SessionDeviceId").To("Session Device ID");
                yield return BindInput.StringParameter("SessionHardwareId").To("Session Hardware ID");
                yield return BindInput.BoolParameter("SessionHidden").To("Session Hidden");
                yield return BindInput.StringParameter("SessionKey").To("Session Key");
                yield return BindInput.StringParameter("SessionLaunchedViaHostName").To("Session Launched Via Host Name");
                yield return BindInput.StringParameter("SessionLaunchedViaIP").To("Session Launched Via IP");
                yield return BindInput.StringParameter("SessionProtocol").To("Session Protocol");
                yield return BindInput.BoolParameter("SessionSecureIcaActive").To("Session Secure ICA Active");
                yield return BindInput.IntegerParameter("SessionsEstablished").To("Sessions Established");
                yield return BindInput.StringParameter("SessionSmartAccessTag").To("Session Smart Access Tag");
                yield return BindInput.IntegerParameter("SessionsPending").To("Sessions Pending");
                yield return BindInput.DateTimeParameter("SessionStartTime").To("Session Start Time");
                yield return BindInput.StringParameter("SessionState").To("Session State");
                yield return BindInput.DateTimeParameter("SessionStateChangeTime").To("Session State Change Time");
                yield return BindInput.StringParameter("SessionSupport").To("Session Support");
                // SessionUid is the one parameter bound with LongParameter rather than
                // IntegerParameter. OutputBindings matches it with LongProperty, so both sides
                // agree on the wider type.
                yield return BindInput.LongParameter("SessionUid").To("Session UID");
                yield return BindInput.StringParameter("SessionUserName").To("Session User Name");
                yield return BindInput.StringParameter("SessionUserSID").To("Session User SID");
                yield return BindInput.StringParameter("SID").To("SID");
                yield return BindInput.StringParameter("SummaryState").To("Summary State");
                yield return BindInput.StringParameter("Tag").To("Tag");
                yield return BindInput.StringParameter("UUID").To("UUID");
                yield return BindInput.StringParameter("VMToolsState").To("VM Tools State");
                yield return BindInput.BoolParameter("WillShutdownAfterUse").To("Will Shutdown After Use");
                yield return BindInput.StringParameter("WindowsConnectionSetting").To("Windows Connection Setting");
                // AssignedUserSID follows WindowsConnectionSetting and falls outside the
                // alphabetical run above. OutputBindings likewise places it last, after its own
                // blank line.
                yield return BindInput.StringParameter("AssignedUserSID").To("Assigned User SID");

                // The entries after the blank line are not machine attributes and have no
                // counterpart in OutputBindings. ReturnTotalRecordCount is the only
                // SwitchParameter in the list; MaxRecordCount and Skip are integers, and SortBy
                // and Property are strings.
                yield return BindInput.SwitchParameter("ReturnTotalRecordCount").To("Return Total Record Count");
                yield return BindInput.IntegerParameter("MaxRecordCount").To("Max Record Count");
                yield return BindInput.IntegerParameter("Skip").To("Skip");
                yield return BindInput.StringParameter("SortBy").To("Sort By");
                yield return BindInput.StringParameter("Property").To("Property");
            }
        }

        /// <summary>
        /// Declares, in the same BindOutput.&lt;Type&gt;Property(name).To(label) form, the
        /// properties taken from returned records and the label each gets. Alongside string,
        /// integer, bool, long and date-time kinds, it uses ListProperty for plural names and
        /// MapProperty for MetadataMap. ExecuteCommand reads it twice per call, and the iterator
        /// body runs again on each enumeration.
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.StringProperty("AgentVersion").To("Agent Version");                
                yield return BindOutput.StringProperty("AllocationType").To("Allocation Type");
                // ListProperty entries use plural names, such as ApplicationsInUse where the input
                // side has the singular ApplicationInUse. The singular string forms are bound
                // again in the block after the blank line below.
                yield return BindOutput.ListProperty("ApplicationsInUse").To("ApplicationsInUse");
                yield return BindOutput.StringProperty("AssignedClientName").To("Assigned Client Name");
                yield return BindOutput.StringProperty("AssignedIPAddress").To("Assigned IP Address");
                yield return BindOutput.ListProperty("AssociatedUserFullNames").To("Associated User Full Names");
                yield return BindOutput.ListProperty("AssociatedUserNames").To("Associated User Names");
                yield return BindOutput.ListProperty("AssociatedUserSIDs").To("Associated User SI Ds");
                yield return BindOutput.ListProperty("AssociatedUserUPNs").To("Associated User UP Ns");
                yield return BindOutput.ListProperty("Capabilities").To("Capabilities");
                yield return BindOutput.StringProperty("CatalogName").To("Machine Catalog Name");
                yield return BindOutput.IntegerProperty("CatalogUid").To("Machine Catalog UID");
                yield return BindOutput.StringProperty("CatalogUUID").To("Machine Catalog UUID");
                yield return BindOutput.StringProperty("ColorDepth").To("Color Depth");
                yield return BindOutput.StringProperty("ControllerDNSName").To("Controller DNS Name");
                yield return BindOutput.StringProperty("DeliveryType").To("Delivery Type");
                yield return BindOutput.StringProperty("Description").To("Description");
                yield return BindOutput.ListProperty("DesktopConditions").To("Desktop Conditions");
                yield return BindOutput.StringProperty("DesktopGroupName").To("Desktop Group Name");
                // Several values bound as integers or bools on the input side are string
                // properties here, such as DesktopGroupUid, IconUid, LoadIndex and
                // SecureIcaRequired. The type a published value gets comes from this list alone.
                yield return BindOutput.StringProperty("DesktopGroupUid").To("Desktop Group UID");
                yield return BindOutput.StringProperty("DesktopGroupUUID").To("Desktop Group UUID");
                yield return BindOutput.StringProperty("DesktopKind").To("Desktop Kind");
                yield return BindOutput.StringProperty("DesktopUid").To("Desktop UID");
                yield return BindOutput.StringProperty("DNSName").To("DNS Name");
                yield return BindOutput.StringProperty("FaultState").To("Fault State");
                yield return BindOutput.StringProperty("FunctionalLevel").To("Functional Level");
                yield return BindOutput.StringProperty("HostedMachineId").To("Hosted Machine ID");
                yield return BindOutput.StringProperty("HostedMachineName").To("Hosted Machine Name");
                yield return BindOutput.StringProperty("HostingServerName").To("Hosting Server Name");
                yield return BindOutput.StringProperty("HypervisorConnectionName").To("Hypervisor Connection Name");
                yield return BindOutput.StringProperty("HypervisorConnectionUid").To("Hypervisor Connection UID");
                yield return BindOutput.StringProperty("HypHypervisorConnectionUid").To("Hypervisor Connection UUID");
                yield return BindOutput.StringProperty("IconUid").To("Icon UID");
                yield return BindOutput.BoolProperty("ImageOutOfDate").To("Image Out Of Date");
                yield return BindOutput.BoolProperty("InMaintenanceMode").To("In Maintenance Mode");
                yield return BindOutput.StringProperty("IPAddress").To("IP Address");
                yield return BindOutput.BoolProperty("IsAssigned").To("Is Assigned");
                yield return BindOutput.BoolProperty("IsPhysical").To("Is Physical");
                yield return BindOutput.StringProperty("LastConnectionFailure").To("Last Connection Failure");
                yield return BindOutput.DateTimeProperty("LastConnectionTime").To("Last Connection Time");
                yield return BindOutput.StringProperty("LastConnectionUser").To("Last Connection User");
                yield return BindOutput.StringProperty("LastDeregistrationReason").To("Last Deregistration Reason");
                yield return BindOutput.DateTimeProperty("LastDeregistrationTime").To("Last Deregistration Time");
                yield return BindOutput.StringProperty("LastErrorReason").To("Last Error Reason");
                yield return BindOutput.DateTimeProperty("LastErrorTime").To("Last Error Time");
                yield return BindOutput.DateTimeProperty("LastHostingUpdateTime").To("Last Hosting Update Time");
                // LoadIndex is bound twice in related forms: once as a single string and once, on
                // the next line, as the LoadIndexes list.
                yield return BindOutput.StringProperty("LoadIndex").To("Load Index");
                yield return BindOutput.ListProperty("LoadIndexes").To("Load Indexes");
                yield return BindOutput.StringProperty("MachineInternalState").To("Machine Internal State");
                yield return BindOutput.StringProperty("MachineName").To("Machine Name");
                // MetadataMap is the only MapProperty in either list. It sits beside the plain
                // Metadata string bound near the end of this list.
                yield return BindOutput.MapProperty("MetadataMap").To("Metadata Map");
                yield return BindOutput.StringProperty("OSType").To("OS Type");
                yield return BindOutput.StringProperty("OSVersion").To("OS Version");
                yield return BindOutput.StringProperty("PersistUserChanges").To("Persist User Changes");
                yield return BindOutput.BoolProperty("PowerActionPending").To("Power Action Pending");
                yield return BindOutput.StringProperty("PowerState").To("Power State");
                yield return BindOutput.StringProperty("ProvisioningType").To("Provisioning Type");
                yield return BindOutput.ListProperty("PublishedApplications").To("Published Applications");
                yield return BindOutput.StringProperty("PublishedName").To("Published Name");
                yield return BindOutput.StringProperty("PvdStage").To("Pvd Stage");
                yield return BindOutput.StringProperty("RegistrationState").To("Registration State");
                yield return BindOutput.StringProperty("ScheduledReboot").To("Scheduled Reboot");
                yield return BindOutput.StringProperty("SecureIcaRequired").To("Secure ICA Required");
                yield return BindOutput.StringProperty("SessionAutonomouslyBrokered").To("Session Autonomously Brokered");
                yield return BindOutput.StringProperty("SessionClientAddress").To("Session Client Address");
                yield return BindOutput.StringProperty("SessionClientName").To("Session Client Name");
                yield return BindOutput.StringProperty("SessionClientVersion").To("Session Client Version");
                yield return BindOutput.StringProperty("SessionConnectedViaHostName").To("Session Connected Via Host Name");
                yield return BindOutput.StringProperty("SessionConnectedViaIP").To("Session Connected Via IP");
                // SessionCount, SessionsEstablished and SessionsPending are integers both here and
                // in InputBindings.
                yield return BindOutput.IntegerProperty("SessionCount").To("Session Count");
                yield return BindOutput.StringProperty("SessionDeviceId").To("Session Device ID");
                yield return BindOutput.StringProperty("SessionHardwareId").To("Session Hardware ID");
                yield return BindOutput.StringProperty("SessionHidden").To("Session Hidden");
                yield return BindOutput.StringProperty("SessionKey").To("Session Key");
                yield return BindOutput.StringProperty("SessionLaunchedViaHostName").To("Session Launched Via Host Name");
                yield return BindOutput.StringProperty("SessionLaunchedViaIP").To("Session Launched Via IP");
                yield return BindOutput.StringProperty("SessionProtocol").To("Session Protocol");
                yield return BindOutput.StringProperty("SessionSecureIcaActive").To("Session Secure ICA Active");
                yield return BindOutput.IntegerProperty("SessionsEstablished").To("Sessions Established");
                yield return BindOutput.ListProperty("SessionSmartAccessTags").To("Session Smart Access Tags");
                yield return BindOutput.IntegerProperty("SessionsPending").To("Sessions Pending");
                yield return BindOutput.DateTimeProperty("SessionStartTime").To("Session Start Time");
                yield return BindOutput.StringProperty("SessionState").To("Session State");
                yield return BindOutput.DateTimeProperty("SessionStateChangeTime").To("Session State Change Time");
                yield return BindOutput.StringProperty("SessionSupport").To("Session Support");
                // The output side matches the input's long binding for SessionUid. Both declare it
                // with the Long factory, so the two lists agree on its width.
                yield return BindOutput.LongProperty("SessionUid").To("Session UID");
                yield return BindOutput.StringProperty("SessionUserName").To("Session User Name");
                yield return BindOutput.StringProperty("SessionUserSID").To("Session User SID");
                yield return BindOutput.StringProperty("SID").To("SID");
                yield return BindOutput.StringProperty("SummaryState").To("Summary State");
                yield return BindOutput.ListProperty("Tags").To("Tags");
                // Uid is an integer on both sides. Here it appears in alphabetical position rather
                // than first, as in InputBindings.
                yield return BindOutput.IntegerProperty("Uid").To("UID");
                yield return BindOutput.StringProperty("UUID").To("UUID");
                yield return BindOutput.StringProperty("VMToolsState").To("VM Tools State");
                yield return BindOutput.BoolProperty("WillShutdownAfterUse").To("Will Shutdown After Use");
                yield return BindOutput.StringProperty("WindowsConnectionSetting").To("Windows Connection Setting");

                // The block after the blank line repeats, as single string properties, the
                // singular names the input list accepts, such as ApplicationInUse,
                // DesktopCondition, Metadata and Tag. Each of these names is also a string
                // parameter in InputBindings, and most sit beside a plural list or map property
                // above.
                yield return BindOutput.StringProperty("ApplicationInUse").To("Application In Use");
                yield return BindOutput.StringProperty("AssociatedUserFullName").To("Associated User Full Name");
                yield return BindOutput.StringProperty("AssociatedUserName").To("Associated User Name");
                yield return BindOutput.StringProperty("AssociatedUserSID").To("Associated User SID");
                yield return BindOutput.StringProperty("AssociatedUserUPN").To("Associated User UPN");
                yield return BindOutput.StringProperty("DesktopCondition").To("Desktop Condition");
                yield return BindOutput.StringProperty("Metadata").To("Metadata");
                yield return BindOutput.StringProperty("PublishedApplication").To("Published Application");
                yield return BindOutput.StringProperty("SessionSmartAccessTag").To("Session Smart Access Tag");
                yield return BindOutput.StringProperty("Tag").To("Tag");
                // AssignedUserSID closes both lists. It is a string on both sides and has no
                // plural list counterpart in this file.
                yield return BindOutput.StringProperty("AssignedUserSID").To("Assigned User SID");
            }
        }
    }
}
