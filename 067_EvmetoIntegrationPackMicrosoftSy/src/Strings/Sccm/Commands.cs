/*
 * Names of Configuration Manager PowerShell cmdlets, kept as constants so the same verb-noun text
 * is reused everywhere it is needed. They cover software updates and update groups, object
 * locking, computer import, content distribution, devices, packages and programs, site system
 * servers, distribution points and accounts. The compiler does not check this text against any
 * real cmdlet, so a mistyped name here compiles without error.
 */
namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm
{
    public static class Commands
    {
        public const string AddCmSoftwareUpdateToGroup = "Add-CMSoftwareUpdateToGroup";
        public const string NewCmSoftwareUpdateGroup = "New-CMSoftwareUpdateGroup";
        public const string SetCmSoftwareUpdateGroup = "Set-CMSoftwareUpdateGroup";
        public const string GetCmSoftwareUpdateGroup = "Get-CMSoftwareUpdateGroup";
        public const string GetCmSoftwareUpdate = "Get-CMSoftwareUpdate";
        public const string RemoveCmSoftwareUpdateGroup = "Remove-CMSoftwareUpdateGroup";
        /// <summary>
        /// Lock and unlock are kept as a matching pair of names.
        /// </summary>
        public const string LockCmObject = "Lock-CMObject";
        public const string UnlockCmObject = "Unlock-CMObject";
        public const string ImportCmComputerInformation = "Import-CMComputerInformation";
        public const string SyncCmSoftwareUpdate = "Sync-CMSoftwareUpdate";
        public const string StartCmContentDistribution = "Start-CMContentDistribution";
        public const string RemoveCmDevice = "Remove-CMDevice";
        public const string GetCmDevice = "Get-CMDevice";
        public const string NewCmPackage = "New-CMPackage";
        public const string SetCmPackage = "Set-CMPackage";
        public const string NewCmProgram = "New-CMProgram";
        public const string GetCmPackage = "Get-CMPackage";
        /// <summary>
        /// Site system server and distribution point names are grouped together here.
        /// </summary>
        public const string GetCmSiteSystemServer = "Get-CMSiteSystemServer";
        public const string NewCmSiteSystemServer = "New-CMSiteSystemServer";
        public const string AddCmDistributionPoint = "Add-CMDistributionPoint";
        public const string GetCmDistributionPoint = "Get-CMDistributionPoint";
        public const string GetCmAccount = "Get-CMAccount";
    }
}
