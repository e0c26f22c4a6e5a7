/*
 * Holds fixed sets of text values offered as choices, with one nested static class per set. Each
 * class pairs const strings with a List property that returns them in declaration order. List is
 * expression-bodied, so every read builds a new array, and a caller that changes the returned
 * array changes only its own copy. Matching depends on the exact const values, including casing
 * and punctuation. The same text can appear in more than one set, so a value alone does not show
 * which set it came from. Because the values are const, a changed value reaches other assemblies
 * only after they are recompiled.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Strings
{
    public static class Options
    {
        /// <summary>
        /// Three targets whose values are phrases with spaces and parentheses rather than single
        /// words. Code that matches a chosen option must compare against the full text, such as
        /// "Private (Static) Desktop", not the member name PrivateDesktop.
        /// </summary>
        public static class UserAssignmentTarget
        {
            public const string Machine = "Machine";
            public const string PrivateDesktop = "Private (Static) Desktop";
            public const string SharedGroup = "Shared (Random) Group";

            public static IEnumerable<string> List => new[] { Machine, PrivateDesktop, SharedGroup };
        }

        /// <summary>
        /// Two targets, also written as phrases. "Desktop (Delivery) Group" is the value, and Group
        /// is only the C# member name.
        /// </summary>
        public static class MachineTarget
        {
            public const string Catalog = "Machine Catalog";
            public const string Group = "Desktop (Delivery) Group";

            public static IEnumerable<string> List => new[] { Catalog, Group };
        }

        /// <summary>
        /// Four color depths spelled out as words. List returns them from FourBit up to
        /// TwentyFourBit, in that ascending order.
        /// </summary>
        public static class ColorDepth
        {
            public const string FourBit = "FourBit";
            public const string EightBit = "EightBit";
            public const string SixteenBit = "SixteenBit";
            public const string TwentyFourBit = "TwentyFourBit";

            public static IEnumerable<string> List => new[] { FourBit, EightBit, SixteenBit, TwentyFourBit };
        }

        /// <summary>
        /// Three delivery types. DesktopsAndApps is a value of its own, not something built by
        /// joining the other two entries.
        /// </summary>
        public static class DeliveryType
        {
            public const string DesktopsOnly = "DesktopsOnly";
            public const string AppsOnly = "AppsOnly";
            public const string DesktopsAndApps = "DesktopsAndApps";

            public static IEnumerable<string> List => new[] { DesktopsOnly, AppsOnly, DesktopsAndApps };
        }

        public static class DesktopKind
        {
            public const string Private = "Private";
            public const string Shared = "Shared";

            public static IEnumerable<string> List => new[] { Private, Shared };
        }

        /// <summary>
        /// Two short codes. List returns L5 before L7, so code that takes the first entry gets L5.
        /// </summary>
        public static class FunctionalLevel
        {
            public const string L5 = "L5";
            public const string L7 = "L7";

            public static IEnumerable<string> List => new[] { L5, L7 };
        }

        public static class SessionSupport
        {
            public const string SingleSession = "SingleSession";
            public const string MultiSession = "MultiSession";

            public static IEnumerable<string> List => new[] { SingleSession, MultiSession };
        }

        /// <summary>
        /// Three actions. Nothing is an ordinary non-empty string value, distinct from having no
        /// choice at all.
        /// </summary>
        public static class SessionChangeHostingAction
        {
            public const string Nothing = "Nothing";
            public const string Suspend = "Suspend";
            public const string Shutdown = "Shutdown";

            public static IEnumerable<string> List => new[] { Nothing, Suspend, Shutdown };
        }

        /// <summary>
        /// Three values with mixed casing, such as OnPvd. An ordinal, case-sensitive comparison
        /// with any other casing of these texts does not match.
        /// </summary>
        public static class PersistUserChanges
        {
            public const string OnLocal = "OnLocal";
            public const string Discard = "Discard";
            public const string OnPvd = "OnPvd";

            public static IEnumerable<string> List => new[] { OnLocal, Discard, OnPvd };
        }

        /// <summary>
        /// The member names Pvs and Mcs differ in casing from their values "PVS" and "MCS".
        /// Matching uses the values, so renaming a member changes nothing at run time, but editing
        /// a value does.
        /// </summary>
        public static class ProvisioningType
        {
            public const string Manual = "Manual";
            public const string Pvs = "PVS";
            public const string Mcs = "MCS";

            public static IEnumerable<string> List => new[] { Manual, Pvs, Mcs };
        }

        public static class AllocationType
        {
            public const string Static = "Static";
            public const string Random = "Random";

            public static IEnumerable<string> List => new[] { Static, Random };
        }

        /// <summary>
        /// Five states, with None first. The text "Unregistered" here also appears in
        /// RegistrationState, DesktopSummaryState and MachineInternalState.
        /// </summary>
        public static class FaultState
        {
            public const string None = "None";
            public const string FailedToStart = "FailedToStart";
            public const string StuckOnBoot = "StuckOnBoot";
            public const string Unregistered = "Unregistered";
            public const string MaxCapacity = "MaxCapacity";

            public static IEnumerable<string> List => new[] { None, FailedToStart, StuckOnBoot, Unregistered, MaxCapacity };
        }

        /// <summary>
        /// Seven entries, with None first and Other last. Here None is an ordinary word value,
        /// unlike the "$null" entries in DeregistrationReason and SessionState.
        /// </summary>
        public static class LastConnectionFailure
        {
            public const string None = "None";
            public const string SessionPreparation = "SessionPreparation";
            public const string RegistrationTimeout = "RegistrationTimeout";
            public const string ConnectionTimeout = "ConnectionTimeout";
            public const string Licensing = "Licensing";
            public const string Ticketing = "Ticketing";
            public const string Other = "Other";

            public static IEnumerable<string> List => new[] { None, SessionPreparation, RegistrationTimeout, ConnectionTimeout, Licensing, Ticketing, Other };
        }

        /// <summary>
        /// Twenty-nine reasons. The first, Null, holds "$null", which is PowerShell's null literal
        /// rather than a word. If it is placed unquoted in PowerShell script text, it reads as
        /// null, unlike every other entry.
        /// </summary>
        public static class DeregistrationReason
        {
            public const string Null = "$null";
            public const string AgentShutdown = "AgentShutdown";
            public const string AgentSuspended = "AgentSuspended";
            public const string AgentRequested = "AgentRequested";
            public const string IncompatibleVersion = "IncompatibleVersion";
            public const string AgentAddressResolutionFailed = "AgentAddressResolutionFailed";
            public const string AgentNotContactable = "AgentNotContactable";
            /// <summary>
            /// The member name ends in Ou, but the value ends in "OU"; only the value counts when
            /// text is compared.
            /// </summary>
            public const string AgentWrongActiveDirectoryOu = "AgentWrongActiveDirectoryOU";
            public const string EmptyRegistrationRequest = "EmptyRegistrationRequest";
            public const string MissingRegistrationCapabilities = "MissingRegistrationCapabilities";
            public const string MissingAgentVersion = "MissingAgentVersion";
            public const string InconsistentRegistrationCapabilities = "InconsistentRegistrationCapabilities";
            public const string NotLicensedForFeature = "NotLicensedForFeature";
            public const string UnsupportedCredentialSecurityVersion = "UnsupportedCredentialSecurityVersion";
            public const string InvalidRegistrationRequest = "InvalidRegistrationRequest";
            public const string SingleMultiSessionMismatch = "SingleMultiSessionMismatch";
            public const string FunctionalLevelTooLowForCatalog = "FunctionalLevelTooLowForCatalog";
            public const string FunctionalLevelTooLowForDesktopGroup = "FunctionalLevelTooLowForDesktopGroup";
            public const string PowerOff = "PowerOff";
            public const string DesktopRestart = "DesktopRestart";
            public const string DesktopRemoved = "DesktopRemoved";
            public const string AgentRejectedSettingsUpdate = "AgentRejectedSettingsUpdate";
            public const string SendSettingsFailure = "SendSettingsFailure";
            public const string SessionAuditFailure = "SessionAuditFailure";
            public const string SessionPrepareFailure = "SessionPrepareFailure";
            public const string ContactLost = "ContactLost";
            public const string SettingsCreationFailure = "SettingsCreationFailure";
            public const string UnknownError = "UnknownError";
            public const string BrokerRegistrationLimitReached = "BrokerRegistrationLimitReached";

            /// <summary>
            /// Lists all 29 consts of this class in declaration order, with Null first. A new
            /// reason must be added here as well as declared, or List will leave it out.
            /// </summary>
            public static IEnumerable<string> List => new[]
            {
                Null,
                AgentShutdown, AgentSuspended, AgentRequested, IncompatibleVersion, AgentAddressResolutionFailed, AgentNotContactable,
                AgentWrongActiveDirectoryOu, EmptyRegistrationRequest, MissingRegistrationCapabilities, MissingAgentVersion,
                InconsistentRegistrationCapabilities, NotLicensedForFeature, UnsupportedCredentialSecurityVersion, InvalidRegistrationRequest,
                SingleMultiSessionMismatch, FunctionalLevelTooLowForCatalog, FunctionalLevelTooLowForDesktopGroup, PowerOff, DesktopRestart,
                DesktopRemoved, AgentRejectedSettingsUpdate, SendSettingsFailure, SessionAuditFailure, SessionPrepareFailure, ContactLost,
                SettingsCreationFailure, UnknownError, BrokerRegistrationLimitReached };
        }

        /// <summary>
        /// Ten power states. "Unknown" and "Unavailable" also appear as values in other sets in
        /// this file.
        /// </summary>
        public static class PowerState
        {
            public const string Unmanaged = "Unmanaged";
            public const string Unknown = "Unknown";
            public const string Unavailable = "Unavailable";
            public const string Off = "Off";
            public const string On = "On";
            public const string Suspended = "Suspended";
            public const string TurningOn = "TurningOn";
            public const string TurningOff = "TurningOff";
            public const string Suspending = "Suspending";
            public const string Resuming = "Resuming";

            public static IEnumerable<string> List => new[] { Unmanaged, Unknown, Unavailable, Off, On, Suspended, TurningOn, TurningOff, Suspending, Resuming };
        }

        /// <summary>
        /// Four stages, starting with None.
        /// </summary>
        public static class PvdStage
        {
            public const string None = "None";
            public const string Requested = "Requested";
            public const string PoweringOn = "PoweringOn";
            public const string Working = "Working";

            public static IEnumerable<string> List => new[] { None, Requested, PoweringOn, Working };
        }

        /// <summary>
        /// Four states. "Unregistered" matches the text used by three other sets here.
        /// </summary>
        public static class RegistrationState
        {
            public const string Unregistered = "Unregistered";
            public const string Initializing = "Initializing";
            public const string Registered = "Registered";
            public const string AgentError = "AgentError";

            public static IEnumerable<string> List => new[] { Unregistered, Initializing, Registered, AgentError };
        }

        /// <summary>
        /// Five values. "Draining" is also a value of WindowsConnectionSetting, and "None" and
        /// "Pending" appear in other sets too.
        /// </summary>
        public static class ScheduledReboot
        {
            public const string None = "None";
            public const string Pending = "Pending";
            public const string Draining = "Draining";
            public const string InProgress = "InProgress";
            public const string Natural = "Natural";

            public static IEnumerable<string> List => new[] { None, Pending, Draining, InProgress, Natural };
        }

        /// <summary>
        /// Nine states. The first is "$null", PowerShell's null literal, and the last is Unknown.
        /// Both Null and Unknown are separate entries.
        /// </summary>
        public static class SessionState
        {
            public const string Null = "$null";
            public const string Other = "Other";
            public const string PreparingSession = "PreparingSession";
            public const string Connected = "Connected";
            public const string Active = "Active";
            public const string Disconnected = "Disconnected";
            public const string Reconnecting = "Reconnecting";
            public const string NonBrokeredSession = "NonBrokeredSession";
            public const string Unknown = "Unknown";

            public static IEnumerable<string> List => new[] { Null, Other, PreparingSession, Connected, Active, Disconnected, Reconnecting, NonBrokeredSession, Unknown };
        }

        /// <summary>
        /// Six summary states. "Off", "Unregistered" and "Disconnected" also appear as values
        /// elsewhere in this file.
        /// </summary>
        public static class DesktopSummaryState
        {
            public const string Off = "Off";
            public const string Unregistered = "Unregistered";
            public const string Available = "Available";
            public const string Disconnected = "Disconnected";
            public const string InUse = "InUse";
            public const string Preparing = "Preparing";

            public static IEnumerable<string> List => new[] { Off, Unregistered, Available, Disconnected, InUse, Preparing };
        }

        /// <summary>
        /// Four states. "Unknown" is shared with PowerState and other sets.
        /// </summary>
        public static class VmToolsState
        {
            public const string NotPresent = "NotPresent";
            public const string Unknown = "Unknown";
            public const string NotStarted = "NotStarted";
            public const string Running = "Running";

            public static IEnumerable<string> List => new[] { NotPresent, Unknown, NotStarted, Running };
        }

        /// <summary>
        /// Four settings, with LogonEnabled first and LogonDisabled last.
        /// </summary>
        public static class WindowsConnectionSetting
        {
            public const string LogonEnabled = "LogonEnabled";
            public const string Draining = "Draining";
            public const string DrainingUntilRestart = "DrainingUntilRestart";
            public const string LogonDisabled = "LogonDisabled";

            public static IEnumerable<string> List => new[] { LogonEnabled, Draining, DrainingUntilRestart, LogonDisabled };
        }

        /// <summary>
        /// The member names use Pascal case, but the values keep upper-case acronyms, as in "CPU",
        /// "ICALatency" and "UPMLogonTime". Compare against the values, not the member names.
        /// </summary>
        public static class DesktopCondition
        {
            public const string Cpu = "CPU";
            public const string IcaLatency = "ICALatency";
            public const string UpmLogonTime = "UPMLogonTime";

            public static IEnumerable<string> List => new[] { Cpu, IcaLatency, UpmLogonTime };
        }

        /// <summary>
        /// Seven states, listed in alphabetical order. Several of them ("Available", "Unavailable",
        /// "Unknown", "Unregistered") repeat texts from other sets.
        /// </summary>
        public static class MachineInternalState
        {
            public const string Available = "Available";
            public const string FullCapacity = "FullCapacity";
            public const string Pending = "Pending";
            public const string SoftRegistered = "SoftRegistered";
            public const string Unavailable = "Unavailable";
            public const string Unknown = "Unknown";
            public const string Unregistered = "Unregistered";

            public static IEnumerable<string> List => new[] { Available, FullCapacity, Pending, SoftRegistered, Unavailable, Unknown, Unregistered };
        }

        /// <summary>
        /// Two session types, with Application listed before Desktop.
        /// </summary>
        public static class SessionType
        {
            public const string Application = "Application";
            public const string Desktop = "Desktop";

            public static IEnumerable<string> List => new[] { Application, Desktop };
        }
    }
}
