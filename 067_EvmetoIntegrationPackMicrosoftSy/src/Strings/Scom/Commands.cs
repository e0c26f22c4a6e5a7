/*
 * Names of Operations Manager PowerShell cmdlets for tasks and their results, management packs,
 * classes and instances, rules, monitors and alerts.
 */
namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Scom
{
    public static class Commands
    {
        public const string StartScomTask = "Start-SCOMTask";
        public const string GetScomManagementPack = "Get-SCOMManagementPack";
        public const string GetScomClass = "Get-SCOMClass";
        public const string GetScomRule = "Get-SCOMRule";
        public const string GetScomMonitor = "Get-SCOMMonitor";
        public const string GetScomClassInstance = "Get-SCOMClassInstance";
        public const string GetScomTask = "Get-SCOMTask";
        public const string GetScomTaskResult = "Get-SCOMTaskResult";
        /// <summary>
        /// PowerShell matches cmdlet names without regard to case, so this casing finds the same
        /// cmdlet as the upper-case form.
        /// </summary>
        public const string GetScomAlert = "Get-ScomAlert";
    }
}
