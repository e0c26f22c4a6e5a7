/*
 * PowerShell command names kept as const strings, so requests can name a cmdlet by a constant
 * instead of repeating literal text. The first group holds standard PowerShell session and module
 * cmdlets, and the second holds broker cmdlets named as verb-noun pairs. The values are compiled
 * into callers, so a changed name reaches them only when they are rebuilt.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Strings
{
    public static class CommandNames
    {
        /// <summary>
        /// Standard remoting cmdlets: New-PSSession opens a remote session, New-PSSessionOption
        /// builds options for it, Import-PSSession makes a session's commands callable locally, and
        /// Remove-PSSession closes the session.
        /// </summary>
        public const string NewPsSessionCommand = "New-PSSession";
        public const string NewPsSessionOptionCommand = "New-PSSessionOption";
        public const string ImportPsSessionCommand = "Import-PSSession";
        public const string RemovePsSessionCommand = "Remove-PSSession";
        public const string ImportModuleCommand = "Import-Module";
        public const string InvokeCommand = "Invoke-Command";

        public const string AddBrokerMachine = "Add-BrokerMachine";
        public const string AddBrokerUser = "Add-BrokerUser";
        public const string GetBrokerAccessPolicyRule = "Get-BrokerAccessPolicyRule";
        public const string GetBrokerCatalog = "Get-BrokerCatalog";
        public const string GetBrokerDesktopGroup = "Get-BrokerDesktopGroup";
        public const string GetBrokerEntitlementPolicyRule = "Get-BrokerEntitlementPolicyRule";
        public const string GetBrokerHypervisorConnection = "Get-BrokerHypervisorConnection";
        public const string GetBrokerMachine = "Get-BrokerMachine";
        public const string GetBrokerSession = "Get-BrokerSession";
        public const string StopBrokerSession = "Stop-BrokerSession";
        public const string GetBrokerUser = "Get-BrokerUser";
        public const string NewBrokerEntitlementPolicyRule = "New-BrokerEntitlementPolicyRule";
        public const string NewBrokerMachine = "New-BrokerMachine";
        public const string RemoveBrokerMachine = "Remove-BrokerMachine";
        public const string RemoveBrokerUser = "Remove-BrokerUser";
        public const string SetBrokerAccessPolicyRule = "Set-BrokerAccessPolicyRule";
        public const string SetBrokerEntitlementPolicyRule = "Set-BrokerEntitlementPolicyRule";
        public const string SetBrokerMachine = "Set-BrokerMachine";
        public const string NewBrokerHostingPowerAction = "New-BrokerHostingPowerAction";
    }
}
