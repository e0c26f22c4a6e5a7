/*
 * Holds the human-readable labels of the XenDesktop integration pack as compile-time string
 * constants. Regions group them into connection settings, WinRM command options, inputs, outputs,
 * enumerable outputs and a few leftovers. Many members have a same-named member in Internal that
 * holds the run-together identifier. For example, DisplayNames.PowerState is "Power State" while
 * Internal.PowerState is "PowerState". That pairing exists only by member name, and nothing in
 * either class enforces it. Because each member is const, C# copies its value into every assembly
 * that references it at compile time, so an edited label shows up there only after that assembly
 * is rebuilt.
 */
using System;
 
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Strings
{
    /// <summary>
    /// Static and holding only const members, so it has no instances and no state. Because the
    /// values are constants, they can also be used as attribute arguments and switch case labels.
    /// </summary>
    public static class DisplayNames
    {
        #region " Common "

        /// <summary>
        /// The XenDesktop-prefixed connection labels have no counterpart in Internal. The
        /// connection names kept there are different words, such as ConnectionUri and Credential.
        /// </summary>
        public const string XenDesktop = "XenDesktop";
        public const string XenDesktopConfiguration = "XenDesktop Configuration";
        public const string XenDesktopServer = "XenDesktop Server";
        public const string XenDesktopServerPort = "XenDesktop Server Port";
        public const string XenDesktopSdkHost = "XenDesktop SDK Host";
        public const string XenDesktopSdkHostPort = "XenDesktop SDK Host Port";
        /// <summary>
        /// This pair is separate from the generic UserName and Password labels further down. The
        /// two pairs have different text, so renaming one pair leaves the other as it is.
        /// </summary>
        public const string XenDesktopAdminUser = "XenDesktop Admin User";
        public const string XenDesktopAdminUserPassword = "XenDesktop Admin User Password";


        public const string UserName = "User Name";
        public const string Password = "Password";
        /// <summary>
        /// Unlike the surrounding Title Case labels, this value is one lowercase word, the standard
        /// host name for the local machine.
        /// </summary>
        public const string Localhost = "localhost";
        #endregion

        #region " WinRM "

        /// <summary>
        /// Of the WinRM labels, only SkipCaCheck, SkipCnCheck and SkipRevocationCheck have
        /// same-named members in Internal. The rest exist only as display text.
        /// </summary>
        public const string RunPowerShellCommand = "Run PowerShell Command";
        public const string CommandText = "Command Text";
        public const string WinRmServer = "Win RM Server";
        public const string WinRmServerPort = "Win RM Server Port";
        /// <summary>
        /// This is one comma-separated string with no spaces, not a collection. Splitting it on ','
        /// gives "80", "443", "5985" and "5986", in that order.
        /// </summary>
        public const string PortOptions = "80,443,5985,5986";
        /// <summary>
        /// This default and PortDefault2 ("5985") are both entries of PortOptions. Like the list,
        /// they are strings, so a numeric port has to be parsed from them.
        /// </summary>
        public const string PortDefault1 = "80";
        public const string PortDefault2 = "5985";
        public const string UseSsl = "Use SSL";
        /// <summary>
        /// The label spells "CA" in capitals, while its Internal counterpart is the single word
        /// "SkipCaCheck"; the same holds for "Skip CN Check".
        /// </summary>
        public const string SkipCaCheck = "Skip CA Check";
        public const string SkipCnCheck = "Skip CN Check";
        public const string SkipRevocationCheck = "Skip Revocation Check";
        /// <summary>
        /// Result, ResultObject, ResultObjectCount and ResultText are four distinct labels. "Result
        /// Object" is a prefix of "Result Object Count", so a text search for the former matches
        /// both.
        /// </summary>
        public const string Result = "Result";
        public const string ResultObject = "Result Object";
        public const string ResultObjectCount = "Result Object Count";
        public const string ResultText = "Result Text";
        public const string Warnings = "Warnings";
        #endregion
        #region " Inputs "

        /// <summary>
        /// Inputs mostly come in Name/UID pairs for the same item, such as MachineName and
        /// MachineUid. The Internal values for the same members are "MachineName" and "MachineUid".
        /// </summary>
        public const string MachineName = "Machine Name";
        public const string MachineUid = "Machine UID";
        /// <summary>
        /// The parenthesised words appear only in these labels. Internal has the bare words
        /// "PrivateDesktop", "Private" and "Shared" with no such qualifiers.
        /// </summary>
        public const string PrivateDesktopName = "Private (Static) Desktop Name";
        public const string PrivateDesktopUid = "Private (Static) Desktop UID";
        public const string SharedGroupName = "Shared (Random) Group Name";
        public const string SharedGroupUid = "Shared (Random) Group UID";
        public const string MaintenanceModeEnabled = "Maintenance Mode Enabled";
        public const string MachineCatalogName = "Machine Catalog Name";
        public const string MachineCatalogUid = "Machine Catalog UID";
        public const string HypervisorConnectionName = "Hypervisor Connection Name";
        public const string HypervisorConnectionUid = "Hypervisor Connection UID";
        /// <summary>
        /// These four labels start with a verb and end with a preposition, so they name a direction
        /// of change rather than a property. None of them has a same-named member in Internal.
        /// </summary>
        public const string UserAssignTarget = "Assign User To";
        public const string UserRemoveTarget = "Remove User From";
        public const string AddMachineTarget = "Add Machine To";
        public const string RemoveMachineTarget = "Remove Machine From";

        /// <summary>
        /// HostedMachineId, Uid and Name each have an Internal member of the same name, whose value
        /// is the identifier form: "HostedMachineId", "Uid" and "Name".
        /// </summary>
        public const string HostedMachineId = "Hosted Machine ID";
        public const string Uid = "UID";
        public const string Name = "Name";
        /// <summary>
        /// From here to TotalDesktops, each label has an Internal member of the same name holding
        /// the run-together identifier. Abbreviation casing differs between the two, for example
        /// "Scope ID" against "ScopeId" and "Remote PC Catalog UID" against "RemotePCCatalogUid".
        /// </summary>
        public const string AutomaticPowerOnForAssigned  = "Automatic Power On For Assigned";
        public const string AutomaticPowerOnForAssignedDuringPeak  = "Automatic Power On For Assigned During Peak";
        public const string ColorDepth  = "Color Depth";
        public const string DeliveryType  = "Delivery Type";
        public const string Description  = "Description";
        public const string DesktopKind  = "Desktop Kind";
        public const string Enabled  = "Enabled";
        public const string InMaintenanceMode  = "In Maintenance Mode";
        public const string IsRemotePc  = "Is Remote PC";
        public const string Metadata = "Metadata";
        public const string MinimumFunctionalLevel  = "Minimum Functional Level";
        /// <summary>
        /// The OffPeak labels and the Peak labels further down form two parallel sets of seven.
        /// Each set holds a buffer size percent plus an action and a timeout for disconnect,
        /// extended disconnect and log off.
        /// </summary>
        public const string OffPeakBufferSizePercent  = "Off Peak Buffer Size Percent";
        public const string OffPeakDisconnectAction  = "Off Peak Disconnect Action";
        public const string OffPeakDisconnectTimeout  = "Off Peak Disconnect Timeout";
        public const string OffPeakExtendedDisconnectAction  = "Off Peak Extended Disconnect Action";
        public const string OffPeakExtendedDisconnectTimeout  = "Off Peak Extended Disconnect Timeout";
        public const string OffPeakLogOffAction  = "Off Peak Log Off Action";
        public const string OffPeakLogOffTimeout  = "Off Peak Log Off Timeout";
        public const string PeakBufferSizePercent  = "Peak Buffer Size Percent";
        public const string PeakDisconnectAction  = "Peak Disconnect Action";
        public const string PeakDisconnectTimeout  = "Peak Disconnect Timeout";
        public const string PeakExtendedDisconnectAction  = "Peak Extended Disconnect Action";
        public const string PeakExtendedDisconnectTimeout  = "Peak Extended Disconnect Timeout";
        public const string PeakLogOffAction  = "Peak Log Off Action";
        public const string PeakLogOffTimeout  = "Peak Log Off Timeout";
        public const string PublishedName  = "Published Name";
        public const string ScopeId  = "Scope ID";
        public const string ScopeName  = "Scope Name";
        public const string SecureIcaRequired  = "Secure ICA Required";
        public const string SessionSupport  = "Session Support";
        public const string ShutdownDesktopsAfterUse  = "Shutdown Desktops After Use";
        public const string Tag  = "Tag";
        public const string TimeZone  = "Time Zone";
        public const string TotalApplications  = "Total Applications";
        public const string TurnOnAddedMachine  = "Turn On Added Machine";
        /// <summary>
        /// UUID and UID are separate labels. Their Internal values also differ ("UUID" and "Uid"),
        /// so the two must not be merged.
        /// </summary>
        public const string Uuid = "UUID";
        public const string ApplicationUid  = "Application UID";
        public const string TagUid  = "Tag UID";
        public const string PowerTimeSchemeUid  = "Power Time Scheme UID";
        public const string MachineConfigurationUid  = "Machine Configuration UID";
        public const string RemotePcCatalogUid  = "Remote PC Catalog UID";
        /// <summary>
        /// ReturnTotalRecordCount, MaxRecordCount, Skip, SortBy, Filter and Property form a run of
        /// query-shaping labels. TotalRecordCount is a separate label that sits alone in the last
        /// region.
        /// </summary>
        public const string ReturnTotalRecordCount  = "Return Total Record Count";
        public const string MaxRecordCount  = "Max Record Count";
        public const string Skip  = "Skip";
        public const string SortBy  = "Sort By";
        public const string Filter  = "Filter";
        public const string Property = "Property";
        /// <summary>
        /// Its Internal counterpart "AdminAddress" is listed there under the PowerShell parameter
        /// names region.
        /// </summary>
        public const string AdminAddress  = "Admin Address";
        public const string ConfigurationSlotUids  = "Configuration Slot UIDs";
        public const string DesktopsAvailable  = "Desktops Available";
        public const string DesktopsDisconnected  = "Desktops Disconnected";
        public const string DesktopsInUse  = "Desktops In Use";
        public const string DesktopsNeverRegistered  = "Desktops Never Registered";
        public const string DesktopsPreparing  = "Desktops Preparing";
        public const string DesktopsUnregistered  = "Desktops Unregistered";
        public const string IconUid  = "Icon UID";
        public const string MachineConfigurationNames  = "Machine Configuration Names";
        public const string MachineConfigurationUids  = "Machine Configuration UIDs";
        public const string MetadataMap  = "Metadata Map";
        public const string ProtocolPriority  = "Protocol Priority";
        public const string Scopes  = "Scopes";
        public const string Sessions  = "Sessions";
        public const string Tags  = "Tags";
        public const string TotalDesktops  = "Total Desktops";
        #endregion
        #region " Outputs "

        /// <summary>
        /// DesktopGroupCount and MachineCatalogCount have no same-named member in Internal. Most
        /// other labels in this region do.
        /// </summary>
        public const string DesktopGroupCount = "Desktop Group Count";
        public const string AllocationType  = "Allocation Type";
        public const string AssignedCount  = "Assigned Count";
        public const string AvailableAssignedCount  = "Available Assigned Count";
        public const string AvailableCount  = "Available Count";
        public const string AvailableUnassignedCount  = "Available Unassigned Count";
        public const string MachinesArePhysical  = "Machines Are Physical";
        public const string PersistUserChanges  = "Persist User Changes";
        public const string ProvisioningSchemeId  = "Provisioning Scheme ID";
        public const string ProvisioningType  = "Provisioning Type";
        public const string PvsAddress  = "Pvs Address";
        public const string PvsDomain  = "Pvs Domain";
        public const string RemotePcDesktopGroupPriority  = "Remote PC Desktop Group Priority";
        public const string RemotePcDesktopGroupPriorities  = "Remote PC Desktop Group Priorities";
        public const string RemotePcDesktopGroupUid  = "Remote PC Desktop Group UID";
        public const string RemotePcDesktopGroupUids  = "Remote PC Desktop Group UIDs";
        public const string UnassignedCount  = "Unassigned Count";
        public const string UsedCount = "Used Count";
        public const string MachineCatalogCount  = "Machine Catalog Count";
        public const string AgentVersion  = "Agent Version";
        public const string ApplicationInUse  = "Application In Use";
        public const string AssignedClientName  = "Assigned Client Name";
        public const string AssignedIpAddress  = "Assigned IP Address";
        public const string AssociatedUserFullName  = "Associated User Full Name";
        public const string AssociatedUserName  = "Associated User Name";
        public const string AssociatedUserSid  = "Associated User SID";
        public const string AssociatedUserUpn  = "Associated User UPN";
        /// <summary>
        /// Internal has no MachineCatalogUuid; the Internal value with this shape is CatalogUuid,
        /// "CatalogUUID". This pair therefore does not line up by member name.
        /// </summary>
        public const string MachineCatalogUuid  = "Machine Catalog UUID";
        public const string ControllerDnsName  = "Controller DNS Name";
        public const string DesktopCondition  = "Desktop Condition";
        public const string DesktopGroupName  = "Desktop Group Name";
        public const string DesktopGroupUid  = "Desktop Group UID";
        public const string DesktopGroupUuid  = "Desktop Group UUID";
        public const string DesktopUid  = "Desktop UID";
        public const string DnsName  = "DNS Name";
        public const string FaultState  = "Fault State";
        public const string FunctionalLevel  = "Functional Level";
        public const string HostedMachineName  = "Hosted Machine Name";
        public const string HostingServerName  = "Hosting Server Name";
        /// <summary>
        /// This label differs from the input label HypervisorConnectionUid only by "UUID" against
        /// "UID". Its Internal counterpart keeps the member's "HypHypervisorConnectionUid"
        /// spelling.
        /// </summary>
        public const string HypHypervisorConnectionUid  = "Hypervisor Connection UUID";
        public const string ImageOutOfDate  = "Image Out Of Date";
        public const string IpAddress  = "IP Address";
        public const string IsAssigned  = "Is Assigned";
        public const string IsPhysical  = "Is Physical";
        public const string LastConnectionFailure  = "Last Connection Failure";
        public const string LastConnectionTime  = "Last Connection Time";
        public const string LastConnectionUser  = "Last Connection User";
        public const string LastDeregistrationReason  = "Last Deregistration Reason";
        public const string LastDeregistrationTime  = "Last Deregistration Time";
        public const string LastErrorReason  = "Last Error Reason";
        public const string LastErrorTime  = "Last Error Time";
        public const string LastHostingUpdateTime  = "Last Hosting Update Time";
        public const string LoadIndex  = "Load Index";
        public const string MachineInternalState  = "Machine Internal State";
        public const string OsType  = "OS Type";
        public const string OsVersion  = "OS Version";
        public const string PowerActionPending  = "Power Action Pending";
        public const string PowerState  = "Power State";
        public const string PublishedApplication  = "Published Application";
        public const string PvdStage  = "Pvd Stage";
        public const string RegistrationState  = "Registration State";
        public const string ScheduledReboot  = "Scheduled Reboot";
        public const string SessionAutonomouslyBrokered  = "Session Autonomously Brokered";
        /// <summary>
        /// The Session-prefixed labels describe a machine's session, and each has an Internal
        /// member of the same name, for example "Session Client Name" and "SessionClientName".
        /// </summary>
        public const string SessionClientAddress  = "Session Client Address";
        public const string SessionClientName  = "Session Client Name";
        public const string SessionClientVersion  = "Session Client Version";
        public const string SessionConnectedViaHostName  = "Session Connected Via Host Name";
        public const string SessionConnectedViaIp  = "Session Connected Via IP";
        public const string SessionCount  = "Session Count";
        public const string SessionDeviceId  = "Session Device ID";
        public const string SessionHardwareId  = "Session Hardware ID";
        public const string SessionHidden  = "Session Hidden";
        public const string SessionKey  = "Session Key";
        public const string SessionLaunchedViaHostName  = "Session Launched Via Host Name";
        public const string SessionLaunchedViaIp  = "Session Launched Via IP";
        public const string SessionProtocol  = "Session Protocol";
        public const string SessionSecureIcaActive  = "Session Secure ICA Active";
        public const string SessionsEstablished  = "Sessions Established";
        public const string SessionSmartAccessTag  = "Session Smart Access Tag";
        public const string SessionsPending  = "Sessions Pending";
        public const string SessionStartTime  = "Session Start Time";
        public const string SessionState  = "Session State";
        public const string SessionStateChangeTime  = "Session State Change Time";
        public const string SessionUid  = "Session UID";
        public const string SessionUserName  = "Session User Name";
        public const string SessionUserSid  = "Session User SID";
        public const string Sid  = "SID";
        public const string SummaryState  = "Summary State";
        public const string VmToolsState  = "VM Tools State";
        public const string WillShutdownAfterUse  = "Will Shutdown After Use";
        public const string WindowsConnectionSetting  = "Windows Connection Setting";
        public const string AssignedUserSid  = "Assigned User SID";
        #endregion
        #region " Outputs (enumerable)"

        /// <summary>
        /// These are plural counterparts of single-value output labels above, such as LoadIndexes
        /// beside LoadIndex and DesktopConditions beside DesktopCondition. MachineCount closes this
        /// group.
        /// </summary>
        public const string ApplicationsInUse  = "ApplicationsInUse";
        public const string AssociatedUserFullNames  = "Associated User Full Names";
        public const string AssociatedUserNames  = "Associated User Names";
        public const string AssociatedUserSids  = "Associated User SI Ds";
        public const string AssociatedUserUpns  = "Associated User UP Ns";
        public const string Capabilities  = "Capabilities";
        public const string DesktopConditions  = "Desktop Conditions";
        public const string LoadIndexes  = "Load Indexes";
        public const string PublishedApplications  = "Published Applications";
        public const string SessionSmartAccessTags  = "Session Smart Access Tags";
        public const string MachineCount  = "Machine Count";

        /// <summary>
        /// From here the labels drop the Session prefix used by the machine outputs above, for
        /// example ClientName beside SessionClientName. Internal holds both forms as separate
        /// values too.
        /// </summary>
        public const string AutonomouslyBrokered  = "Autonomously Brokered";
        public const string BrokeringDuration  = "Brokering Duration";
        public const string BrokeringTime  = "Brokering Time";
        public const string BrokeringUserName  = "Brokering User Name";
        public const string BrokeringUserSid  = "Brokering User SID";
        public const string ClientAddress  = "Client Address";
        public const string ClientName  = "Client Name";
        public const string ClientVersion  = "Client Version";
        public const string ConnectedViaHostName  = "Connected Via Host Name";
        public const string ConnectedViaIp  = "Connected Via IP";
        public const string DesktopSid  = "Desktop SID";
        public const string DeviceId  = "Device ID";
        public const string EstablishmentDuration  = "Establishment Duration";
        public const string EstablishmentTime  = "Establishment Time";
        public const string HardwareId  = "Hardware ID";
        public const string Hidden  = "Hidden";
        public const string LaunchedViaHostName  = "Launched Via Host Name";
        public const string LaunchedViaIp  = "Launched Via IP";
        public const string MachineSummaryState  = "Machine Summary State";
        public const string Protocol  = "Protocol";
        public const string SecureIcaActive  = "Secure ICA Active";
        public const string SessionId  = "Session ID";
        public const string SessionType  = "Session Type";
        public const string StartTime  = "Start Time";
        public const string UserFullName  = "User Full Name";
        public const string UserSid  = "User SID";
        public const string UserUpn  = "User UPN";
        #endregion
        #region " Misc "
        /// <summary>
        /// SharedDesktopUid and SmartAccessTags have Internal counterparts, and ScriptText does
        /// not. Force's counterpart sits in Internal's PowerShell parameter names region.
        /// </summary>
        public const string SharedDesktopUid  = "Shared Desktop UID";
        public const string SmartAccessTags  = "Smart Access Tags";
        public const string ScriptText  = "Script Text";
        public const string Force  = "Force";
        #endregion
        #region " Items which don't require outputting "
        /// <summary>
        /// This label is kept out of the Outputs regions. Its Internal counterpart's value is
        /// "TotalRecordCount", which is a different value from ReturnTotalRecordCount.
        /// </summary>
        public const string TotalRecordCount = "Total Record Count";
        #endregion
    }
}
