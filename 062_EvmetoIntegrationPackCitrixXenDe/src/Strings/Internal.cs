/*
 * Holds, as compile-time string constants, the exact identifiers the integration pack works with;
 * the region heading marks them as PowerShell parameter names. Many members share a name with a
 * DisplayNames member that holds the spaced label. The values keep the casing of the identifiers
 * they stand for, not of the member names: OsType is "OSType", DnsName is "DNSName" and IsRemotePc
 * is "IsRemotePC". Rebuilding a value from its member name would therefore get these wrong.
 * ObjectDoesNotExist is a lowercase phrase, and Action through Restart near the end are single
 * words. Being const, every value is compiled into the assemblies that reference it, which must be
 * rebuilt to see an edit.
 */
using System;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Strings
{
    /// <summary>
    /// Static with only const members, so it is never instantiated and holds no state.
    /// </summary>
    public static class Internal
    {
        #region " PowerShell Parameter Names "

        /// <summary>
        /// These names match parameters of PowerShell remoting cmdlets. ConnectionUri, Credential,
        /// Authentication, SessionOption and ConfigurationName are parameters of New-PSSession, and
        /// Session is taken by cmdlets such as Invoke-Command and Import-PSSession.
        /// </summary>
        public const string ConnectionUri = "ConnectionUri";
        public const string Credential = "Credential";
        public const string Authentication = "Authentication";
        public const string SessionOption = "SessionOption";
        public const string Session = "Session";
        /// <summary>
        /// These three match switches of New-PSSessionOption. PowerShell binds parameter names
        /// without regard to case, so "SkipCaCheck" reaches the parameter spelled SkipCACheck.
        /// </summary>
        public const string SkipCaCheck = "SkipCaCheck";
        public const string SkipCnCheck = "SkipCnCheck";
        public const string SkipRevocationCheck = "SkipRevocationCheck";
        public const string ConfigurationName = "ConfigurationName";
        /// <summary>
        /// AllowClobber is a parameter of Import-PSSession and Import-Module. Confirm is a
        /// PowerShell common risk-mitigation parameter, available on cmdlets that support
        /// ShouldProcess.
        /// </summary>
        public const string AllowClobber = "AllowClobber";
        public const string Confirm = "Confirm";
        public const string AdminAddress = "AdminAddress";
        public const string Name = "Name";
        /// <summary>
        /// Machine and MachineName are separate values, as are DesktopGroup, DesktopGroupUid and
        /// DesktopGroupName further down. Each must be used where its exact spelling is expected.
        /// </summary>
        public const string Machine = "Machine";
        public const string MachineName = "MachineName";
        public const string PrivateDesktop = "PrivateDesktop";
        /// <summary>
        /// These three user-list names differ only by prefix, and none of them has a same-named
        /// member in DisplayNames.
        /// </summary>
        public const string IncludeUsers = "IncludeUsers";
        public const string AddIncludedUsers = "AddIncludedUsers";
        public const string RemoveIncludedUsers = "RemoveIncludedUsers";
        public const string DesktopGroup = "DesktopGroup";
        public const string DesktopGroupUid = "DesktopGroupUid";
        public const string DesktopGroupName = "DesktopGroupName";
        public const string InputObject = "InputObject";
        public const string Uid = "Uid";
        public const string DesktopKind = "DesktopKind";
        /// <summary>
        /// Here the value says Catalog where DisplayNames labels say Machine Catalog, as with
        /// CatalogName and CatalogUuid further down.
        /// </summary>
        public const string CatalogUid = "CatalogUid";

        public const string HostedMachineId = "HostedMachineId";
        public const string HypervisorConnectionUid = "HypervisorConnectionUid";
        public const string Force = "Force";
        /// <summary>
        /// Private and Shared are bare words. The DisplayNames labels that contain these words add
        /// "(Static)" and "(Random)".
        /// </summary>
        public const string Private = "Private";
        public const string Shared = "Shared";
        public const string InMaintenanceMode = "InMaintenanceMode";
        public const string MaxRecordCount = "MaxRecordCount";
        /// <summary>
        /// Unlike its neighbours, this is a lowercase phrase with spaces. It cannot be a PowerShell
        /// parameter name, since those contain no spaces.
        /// </summary>
        public const string ObjectDoesNotExist = "object does not exist";
        public const string AutomaticPowerOnForAssigned = "AutomaticPowerOnForAssigned";
        public const string AutomaticPowerOnForAssignedDuringPeak = "AutomaticPowerOnForAssignedDuringPeak";
        public const string ColorDepth = "ColorDepth";
        public const string DeliveryType = "DeliveryType";
        public const string Description = "Description";
        public const string Enabled = "Enabled";
        /// <summary>
        /// The value keeps "PC" in capitals although the member name writes Pc. RemotePcCatalogUid
        /// and the RemotePcDesktopGroup names below do the same.
        /// </summary>
        public const string IsRemotePc = "IsRemotePC";
        public const string Metadata = "Metadata";
        public const string MinimumFunctionalLevel = "MinimumFunctionalLevel";
        public const string OffPeakBufferSizePercent = "OffPeakBufferSizePercent";
        public const string OffPeakDisconnectAction = "OffPeakDisconnectAction";
        public const string OffPeakDisconnectTimeout = "OffPeakDisconnectTimeout";
        public const string OffPeakExtendedDisconnectAction = "OffPeakExtendedDisconnectAction";
        public const string OffPeakExtendedDisconnectTimeout = "OffPeakExtendedDisconnectTimeout";
        public const string OffPeakLogOffAction = "OffPeakLogOffAction";
        public const string OffPeakLogOffTimeout = "OffPeakLogOffTimeout";
        public const string PeakBufferSizePercent = "PeakBufferSizePercent";
        public const string PeakDisconnectAction = "PeakDisconnectAction";
        public const string PeakDisconnectTimeout = "PeakDisconnectTimeout";
        public const string PeakExtendedDisconnectAction = "PeakExtendedDisconnectAction";
        public const string PeakExtendedDisconnectTimeout = "PeakExtendedDisconnectTimeout";
        public const string PeakLogOffAction = "PeakLogOffAction";
        public const string PeakLogOffTimeout = "PeakLogOffTimeout";
        public const string PublishedName = "PublishedName";
        /// <summary>
        /// The value ends in "Id", while the DisplayNames label for this member ends in "ID".
        /// </summary>
        public const string ScopeId = "ScopeId";
        public const string ScopeName = "ScopeName";
        public const string SecureIcaRequired = "SecureIcaRequired";
        public const string SessionSupport = "SessionSupport";
        public const string ShutdownDesktopsAfterUse = "ShutdownDesktopsAfterUse";
        public const string Tag = "Tag";
        public const string TimeZone = "TimeZone";
        public const string TotalApplications = "TotalApplications";
        public const string TurnOnAddedMachine = "TurnOnAddedMachine";
        /// <summary>
        /// The value is "UUID", the same text as its DisplayNames label, while Uid's value is
        /// "Uid". The two members must stay distinct.
        /// </summary>
        public const string Uuid = "UUID";
        public const string ApplicationUid = "ApplicationUid";
        public const string TagUid = "TagUid";
        public const string PowerTimeSchemeUid = "PowerTimeSchemeUid";
        public const string MachineConfigurationUid = "MachineConfigurationUid";
        public const string RemotePcCatalogUid = "RemotePCCatalogUid";
        public const string ReturnTotalRecordCount = "ReturnTotalRecordCount";
        public const string Skip = "Skip";
        public const string SortBy = "SortBy";
        public const string Filter = "Filter";
        public const string Property = "Property";
        public const string ConfigurationSlotUids = "ConfigurationSlotUids";
        public const string DesktopsAvailable = "DesktopsAvailable";
        public const string DesktopsDisconnected = "DesktopsDisconnected";
        public const string DesktopsInUse = "DesktopsInUse";
        public const string DesktopsNeverRegistered = "DesktopsNeverRegistered";
        public const string DesktopsPreparing = "DesktopsPreparing";
        public const string DesktopsUnregistered = "DesktopsUnregistered";
        public const string IconUid = "IconUid";
        public const string MachineConfigurationNames = "MachineConfigurationNames";
        public const string MachineConfigurationUids = "MachineConfigurationUids";
        public const string MetadataMap = "MetadataMap";
        public const string ProtocolPriority = "ProtocolPriority";
        public const string Scopes = "Scopes";
        public const string Sessions = "Sessions";
        public const string Tags = "Tags";
        public const string TotalDesktops = "TotalDesktops";
        /// <summary>
        /// From AllocationType on, the names mirror the DisplayNames output regions in much the
        /// same order, each as the run-together identifier form.
        /// </summary>
        public const string AllocationType = "AllocationType";
        public const string AssignedCount = "AssignedCount";
        public const string AvailableAssignedCount = "AvailableAssignedCount";
        public const string AvailableCount = "AvailableCount";
        public const string AvailableUnassignedCount = "AvailableUnassignedCount";
        public const string MachinesArePhysical = "MachinesArePhysical";
        public const string PersistUserChanges = "PersistUserChanges";
        public const string ProvisioningSchemeId = "ProvisioningSchemeId";
        public const string ProvisioningType = "ProvisioningType";
        public const string PvsAddress = "PvsAddress";
        public const string PvsDomain = "PvsDomain";
        public const string RemotePcDesktopGroupPriority = "RemotePCDesktopGroupPriority";
        public const string RemotePcDesktopGroupPriorities = "RemotePCDesktopGroupPriorities";
        public const string RemotePcDesktopGroupUid = "RemotePCDesktopGroupUid";
        public const string RemotePcDesktopGroupUids = "RemotePCDesktopGroupUids";
        public const string UnassignedCount = "UnassignedCount";
        public const string UsedCount = "UsedCount";
        public const string MachineUid = "MachineUid";
        public const string AgentVersion = "AgentVersion";
        public const string ApplicationInUse = "ApplicationInUse";
        public const string AssignedClientName = "AssignedClientName";
        /// <summary>
        /// Abbreviations inside these values are upper case (AssignedIPAddress, AssociatedUserSID,
        /// AssociatedUserUPN), while the member names use Ip, Sid and Upn.
        /// </summary>
        public const string AssignedIpAddress = "AssignedIPAddress";
        public const string AssociatedUserFullName = "AssociatedUserFullName";
        public const string AssociatedUserName = "AssociatedUserName";
        public const string AssociatedUserSid = "AssociatedUserSID";
        public const string AssociatedUserUpn = "AssociatedUserUPN";
        /// <summary>
        /// CatalogName has no same-named DisplayNames member; the DisplayNames label with this
        /// meaning is MachineCatalogName.
        /// </summary>
        public const string CatalogName = "CatalogName";
        public const string CatalogUuid = "CatalogUUID";
        public const string ControllerDnsName = "ControllerDNSName";
        public const string DesktopCondition = "DesktopCondition";
        public const string DesktopGroupUuid = "DesktopGroupUUID";
        public const string DesktopUid = "DesktopUid";
        /// <summary>
        /// The value is "DNSName", with "DNS" in capitals, matching "ControllerDNSName" above
        /// rather than the member's Dns spelling.
        /// </summary>
        public const string DnsName = "DNSName";
        public const string FaultState = "FaultState";
        public const string FunctionalLevel = "FunctionalLevel";
        public const string HostedMachineName = "HostedMachineName";
        public const string HostingServerName = "HostingServerName";
        public const string HypervisorConnectionName = "HypervisorConnectionName";
        /// <summary>
        /// The value keeps the doubled "HypHypervisor" prefix of the member name. The DisplayNames
        /// label for this member reads "Hypervisor Connection UUID".
        /// </summary>
        public const string HypHypervisorConnectionUid = "HypHypervisorConnectionUid";
        public const string ImageOutOfDate = "ImageOutOfDate";
        public const string IpAddress = "IPAddress";
        public const string IsAssigned = "IsAssigned";
        public const string IsPhysical = "IsPhysical";
        public const string LastConnectionFailure = "LastConnectionFailure";
        public const string LastConnectionTime = "LastConnectionTime";
        public const string LastConnectionUser = "LastConnectionUser";
        public const string LastDeregistrationReason = "LastDeregistrationReason";
        public const string LastDeregistrationTime = "LastDeregistrationTime";
        public const string LastErrorReason = "LastErrorReason";
        public const string LastErrorTime = "LastErrorTime";
        public const string LastHostingUpdateTime = "LastHostingUpdateTime";
        public const string LoadIndex = "LoadIndex";
        public const string MachineInternalState = "MachineInternalState";
        /// <summary>
        /// OsType, OsVersion and VmToolsState keep "OS" and "VM" in capitals in their values:
        /// "OSType", "OSVersion" and "VMToolsState".
        /// </summary>
        public const string OsType = "OSType";
        public const string OsVersion = "OSVersion";
        public const string PowerActionPending = "PowerActionPending";
        public const string PowerState = "PowerState";
        public const string PublishedApplication = "PublishedApplication";
        public const string PvdStage = "PvdStage";
        public const string RegistrationState = "RegistrationState";
        public const string ScheduledReboot = "ScheduledReboot";
        /// <summary>
        /// These Session-prefixed names are separate values from the unprefixed ones further down,
        /// for example "SessionClientName" and "ClientName".
        /// </summary>
        public const string SessionAutonomouslyBrokered = "SessionAutonomouslyBrokered";
        public const string SessionClientAddress = "SessionClientAddress";
        public const string SessionClientName = "SessionClientName";
        public const string SessionClientVersion = "SessionClientVersion";
        public const string SessionConnectedViaHostName = "SessionConnectedViaHostName";
        public const string SessionConnectedViaIp = "SessionConnectedViaIP";
        public const string SessionCount = "SessionCount";
        public const string SessionDeviceId = "SessionDeviceId";
        public const string SessionHardwareId = "SessionHardwareId";
        public const string SessionHidden = "SessionHidden";
        public const string SessionKey = "SessionKey";
        public const string SessionLaunchedViaHostName = "SessionLaunchedViaHostName";
        public const string SessionLaunchedViaIp = "SessionLaunchedViaIP";
        public const string SessionProtocol = "SessionProtocol";
        public const string SessionSecureIcaActive = "SessionSecureIcaActive";
        public const string SessionsEstablished = "SessionsEstablished";
        public const string SessionSmartAccessTag = "SessionSmartAccessTag";
        public const string SessionsPending = "SessionsPending";
        public const string SessionStartTime = "SessionStartTime";
        public const string SessionState = "SessionState";
        public const string SessionStateChangeTime = "SessionStateChangeTime";
        public const string SessionUid = "SessionUid";
        public const string SessionUserName = "SessionUserName";
        public const string SessionUserSid = "SessionUserSID";
        public const string Sid = "SID";
        public const string SummaryState = "SummaryState";
        public const string VmToolsState = "VMToolsState";
        public const string WillShutdownAfterUse = "WillShutdownAfterUse";
        public const string WindowsConnectionSetting = "WindowsConnectionSetting";
        public const string AssignedUserSid = "AssignedUserSID";
        /// <summary>
        /// Plural forms keep the capitalised abbreviations too, so AssociatedUserSids is
        /// "AssociatedUserSIDs" and AssociatedUserUpns is "AssociatedUserUPNs".
        /// </summary>
        public const string ApplicationsInUse = "ApplicationsInUse";
        public const string AssociatedUserFullNames = "AssociatedUserFullNames";
        public const string AssociatedUserNames = "AssociatedUserNames";
        public const string AssociatedUserSids = "AssociatedUserSIDs";
        public const string AssociatedUserUpns = "AssociatedUserUPNs";
        public const string Capabilities = "Capabilities";
        public const string DesktopConditions = "DesktopConditions";
        public const string LoadIndexes = "LoadIndexes";
        public const string PublishedApplications = "PublishedApplications";
        public const string SessionSmartAccessTags = "SessionSmartAccessTags";
        /// <summary>
        /// These session names carry no Session prefix, matching the DisplayNames labels from
        /// AutonomouslyBrokered to UserUpn.
        /// </summary>
        public const string AutonomouslyBrokered = "AutonomouslyBrokered";
        public const string BrokeringDuration = "BrokeringDuration";
        public const string BrokeringTime = "BrokeringTime";
        public const string BrokeringUserName = "BrokeringUserName";
        public const string BrokeringUserSid = "BrokeringUserSID";
        public const string ClientAddress = "ClientAddress";
        public const string ClientName = "ClientName";
        public const string ClientVersion = "ClientVersion";
        public const string ConnectedViaHostName = "ConnectedViaHostName";
        public const string ConnectedViaIp = "ConnectedViaIP";
        public const string DesktopSid = "DesktopSID";
        public const string DeviceId = "DeviceId";
        public const string EstablishmentDuration = "EstablishmentDuration";
        public const string EstablishmentTime = "EstablishmentTime";
        public const string HardwareId = "HardwareId";
        public const string Hidden = "Hidden";
        public const string LaunchedViaHostName = "LaunchedViaHostName";
        public const string LaunchedViaIp = "LaunchedViaIP";
        public const string MachineSummaryState = "MachineSummaryState";
        public const string Protocol = "Protocol";
        public const string SecureIcaActive = "SecureIcaActive";
        public const string SessionId = "SessionId";
        public const string SessionType = "SessionType";
        public const string StartTime = "StartTime";
        public const string UserFullName = "UserFullName";
        /// <summary>
        /// Its DisplayNames counterpart, "User Name", sits in the Common region, not among the
        /// session labels.
        /// </summary>
        public const string UserName = "UserName";
        public const string UserSid = "UserSID";
        public const string UserUpn = "UserUPN";
        public const string SharedDesktopUid = "SharedDesktopUid";
        public const string SmartAccessTags = "SmartAccessTags";
        /// <summary>
        /// Action is followed by five single words (TurnOn, TurnOff, Shutdown, Reset, Restart),
        /// none of which has a DisplayNames counterpart. Shutdown is a different value from
        /// ShutdownDesktopsAfterUse.
        /// </summary>
        public const string Action = "Action";
        public const string TurnOn = "TurnOn";
        public const string TurnOff = "TurnOff";
        public const string Shutdown = "Shutdown";
        public const string Reset = "Reset";
        public const string Restart = "Restart";
        /// <summary>
        /// This matches the DisplayNames label kept in its region of items that need no output.
        /// ReturnTotalRecordCount above is a separate value.
        /// </summary>
        public const string TotalRecordCount = "TotalRecordCount";


        #endregion
    }
}
