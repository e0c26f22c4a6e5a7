/*
 * Holds the Exchange PowerShell cmdlet names the activities invoke, as constants, so each command
 * is spelled in one place. The three session cmdlets create, import and remove a remote session.
 * The rest get, set, create or remove mailboxes, distribution groups, group members and transport
 * rules.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange
{
    public static class Commands
    {
        public const string NewPsSession = "New-PSSession";
        public const string ImportPsSession = "Import-PSSession";
        public const string RemovePsSession = "Remove-PSSession";
        public const string SetMailbox = "Set-Mailbox";
        public const string GetMailbox = "Get-Mailbox";
        public const string NewDistributionGroup = "New-DistributionGroup";
        public const string SetDistributionGroup = "Set-DistributionGroup";
        public const string GetDistributionGroup = "Get-DistributionGroup";
        /// <summary>
        /// This constant and GetDistributionGroupMember below hold the same cmdlet string, so
        /// either one produces the same call.
        /// </summary>
        public const string GetDistributionGroupMembers = "Get-DistributionGroupMember";
        public const string RemoveDistributionGroup = "Remove-DistributionGroup";
        public const string AddDistributionGroupMember = "Add-DistributionGroupMember";
        public const string RemoveDistributionGroupMember = "Remove-DistributionGroupMember";
        public const string UpdateDistributionGroupMember = "Update-DistributionGroupMember";
        public const string GetDistributionGroupMember = "Get-DistributionGroupMember";
        public const string NewTransportRule = "New-TransportRule";
        public const string SetTransportRule = "Set-TransportRule";
        public const string GetTransportRule = "Get-TransportRule";
        public const string RemoveTransportRule = "Remove-TransportRule";
    }
    }
