/*
 * Holds the Verb-Noun names of the module's cmdlets as compile-time constants. NewVsphereVm equals
 * the name that the New verb and the VsphereVm noun give NewVsphereVmCmd, so renaming a cmdlet
 * means changing its entry here too.
 */
namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public static class Command
    {
        public const string AddVsphereVmDevice      = "Add-VsphereVmDevice";
        public const string GetVsphereObject        = "Get-VsphereObject";
        public const string GetVsphereVmDevice      = "Get-VsphereVmDevice";
        public const string GetVsphereVmInfo        = "Get-VsphereVmInfo";
        public const string GetVsphereVmSnapshot    = "Get-VsphereVmSnapshot";
        public const string MoveVsphereVm           = "Move-VsphereVm";
        public const string NewVsphereVm            = "New-VsphereVm";
        public const string NewVsphereVmSnapshot    = "New-VsphereVmSnapshot";
        public const string SetVsphereVm            = "Set-VsphereVm";
        public const string StartVsphereVm          = "Start-VsphereVm";
        public const string StopVsphereVm           = "Stop-VsphereVm";
        public const string SuspendVsphereVm        = "Suspend-VsphereVm";
        public const string RemoveVsphereVm         = "Remove-VsphereVm";
        public const string RemoveVsphereVmSnapshot = "Remove-VsphereVmSnapshot";
        public const string RestartVsphereVm        = "Restart-VsphereVm";
        /// <summary>
        /// These two entries share the noun VsphereCustomAttribute, one under Get and one under
        /// Set.
        /// </summary>
        public const string GetVsphereCustomAttribute = "Get-VsphereCustomAttribute";
        public const string SetVsphereCustomAttribute = "Set-VsphereCustomAttribute";
    }
}
