/*
 * Fourteen readable activity titles kept as const strings, so code that names an activity can
 * share one spelling. Each value is plain words with spaces. Because the values are const, they
 * are compiled into the code that uses them, and a changed title reaches other assemblies only
 * after those are rebuilt.
 */
namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Strings
{
    public static class Activity
    {
        public const string AssignUser = "Assign User";
        public const string RemoveUser = "Remove User";
        public const string AddMachine = "Add Machine";
        public const string RemoveMachine = "Remove Machine";
        public const string GetDesktopGroup = "Get Desktop Group";
        public const string GetMachine = "Get Machine";
        public const string GetSession = "Get Session";
        public const string StopSession = "Stop Session";
        public const string GetMachineCatalog = "Get Machine Catalog";
        public const string SetMaintenanceMode = "Set Maintenance Mode";
        public const string RunPowerShellScript = "Run PowerShell Script";
        public const string StartMachine = "Start Machine";
        public const string RestartMachine = "Restart Machine";
        public const string ShutdownMachine = "Shutdown Machine";

    }
}
