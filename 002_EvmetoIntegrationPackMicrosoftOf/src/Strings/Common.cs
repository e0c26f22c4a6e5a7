/*
 * Holds the pack's string constants: its identifier, the Exchange and SharePoint task names, the
 * WinRM connection setting labels and two date-time format patterns. Being const, the values are
 * compiled into the code that uses them and can appear as attribute arguments. Each nested option
 * class pairs its task constants with a List that gathers them all, ordered by constant name
 * rather than by declaration order.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings
{
    public static class Common
    {
        public const string EvmetoOffice365Ip = "Evmeto.Office365.IP";
        public const string Task = "Task";
        public const string TaskExecuted = "Task that was executed";
        public const string Exchange = "Exchange";
        public const string SharePoint = "SharePoint";
        public const string RunExchangeTask = "Run Exchange Task";
        /// <summary>
        /// This is a custom .NET pattern: yyyy is the four-digit year, MM the month, dd the day, HH
        /// the 24-hour hour, mm the minutes and ss the seconds. T is not a specifier, so it is
        /// copied literally.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Same pattern with a literal Z appended. The format only adds the letter and converts
        /// nothing, so the value must already be in UTC.
        /// </summary>
        public const string DateTimeFormatUtc = "yyyy-MM-ddTHH:mm:ssZ";


        public const string WinRmServer = "WinRM Server";
        public const string WinRmPort = "WinRM Port";
        public const string WinRmUser = "WinRM User";
        public const string WinRmPassword = "WinRM Password";
        public const string UseSsl = "Use SSL";
        public const string SkipCaCheck = "Skip CA Check";
        public const string SkipCnCheck = "Skip CN Check";
        public const string SkipRevocationCheck = "Skip Revocation Check";
        /// <summary>
        /// The choices are held comma-separated in a single string. PortDefault 5986 is among them
        /// and is the well-known WinRM HTTPS port, alongside 5985 for HTTP.
        /// </summary>
        public const string PortOptions = "80,443,5985,5986";
        public const string PortDefault = "5986";
        /// <summary>
        /// These are labels only. The seconds unit appears in the text, and nothing here checks or
        /// converts values.
        /// </summary>
        public const string OpenTimeoutSeconds = "Open Timeout (seconds)";
        public const string IdleTimeoutSeconds = "Idle Timeout (seconds)";
        public const string ConnectRetryCount = "Connect Retry Count";
        public const string ConnectRetryIntervalSeconds = "Connect Retry Interval (seconds)";

        /// <summary>
        /// Holds the Exchange task names, referenced as Common.ExchangeTaskOptions followed by the
        /// member name.
        /// </summary>
        public class ExchangeTaskOptions
        {
            public const string EnableMailboxLitigationHold = "Enable Mailbox Litigation Hold";
            public const string DisableMailboxLitigationHold = "Disable Mailbox Litigation Hold";
            public const string UpdateMailboxLitigationHold = "Update Mailbox Litigation Hold";
            public const string GetMailboxLitigationHold = "Get Mailbox Litigation Hold";
            public const string AddDistributionGroup = "Add Distribution Group";
            public const string UpdateDistributionGroup = "Update Distribution Group";
            public const string RemoveDistributionGroup = "Remove Distribution Group";
            public const string GetDistributionGroup = "Get Distribution Group";
            public const string AddDistributionGroupMember = "Add Distribution Group Member";
            public const string RemoveDistributionGroupMember = "Remove Distribution Group Member";
            public const string UpdateDistributionGroupMembers = "Update Distribution Group Members";
            public const string GetDistributionGroupMembers = "Get Distribution Group Members";
            public const string AddTransportRule = "Add Transport Rule";
            public const string RemoveTransportRule = "Remove Trasnport Rule";
            public const string UpdateTransportRule = "Update Trasnport Rule";
            public const string GetTransportRule = "Get Trasnport Rule";
            public const string SetTransportRuleAction = "Set Trasnport Rule Action";
            public const string RemoveTransportRuleAction = "Remove Transport Rule Action";

            /// <summary>
            /// Each of the eighteen constants above appears here exactly once, in order of constant
            /// name. A new task constant has to be added here too if it should be part of the list.
            /// </summary>
            public static readonly IEnumerable<string> List = new List<string>
            {
                AddDistributionGroup,
                AddDistributionGroupMember,
                AddTransportRule,
                DisableMailboxLitigationHold,
                EnableMailboxLitigationHold,
                GetDistributionGroup,
                GetDistributionGroupMembers,
                GetMailboxLitigationHold,
                GetTransportRule,
                RemoveDistributionGroup,
                RemoveDistributionGroupMember,
                RemoveTransportRule,
                RemoveTransportRuleAction,
                SetTransportRuleAction,
                UpdateDistributionGroup,
                UpdateDistributionGroupMembers,
                UpdateMailboxLitigationHold,
                UpdateTransportRule,
            };
        }

        /// <summary>
        /// Holds the SharePoint task names, covering sites, site users, claim encoding and
        /// decoding, and site permissions.
        /// </summary>
        public class SharePointTaskOptions
        {
            public const string AddSite = "Add Site";
            public const string AddSiteUser = "Add Site User";
            public const string GetSite = "Get Site";
            public const string GetSiteUser = "Get Site User";
            public const string RemoveSite = "Remove Site";
            public const string RemoveSiteUser = "Remove Site User";
            public const string UpdateSite = "Update Site";
            public const string UpdateSiteUser = "Update Site User";
            public const string EncodeClaim = "Encode Claim";
            public const string DecodeClaim = "Decode Claim";
            public const string AssignSitePermissions = "Assign Site Permissions";
            public const string RemoveSitePermissions = "Remove Site Permissions";

            /// <summary>
            /// Each of the twelve constants appears once, again in order of constant name, even
            /// where several share a line.
            /// </summary>
            public static readonly IEnumerable<string> List = new List<string>
            {
                AddSite,
                AddSiteUser,
                AssignSitePermissions,DecodeClaim,EncodeClaim,
                GetSite,
                GetSiteUser,
                RemoveSite,
                RemoveSitePermissions,
                RemoveSiteUser,
                UpdateSite,
                UpdateSiteUser
            };
        }
    }
}
