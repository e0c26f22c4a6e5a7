/*
 * Holds the command names as compile-time string constants in PowerShell verb-noun form, so
 * callers can share one definition instead of repeating the literal.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class Command
    {
        /// <summary>
        /// Because these are const, the value is copied into each referencing assembly at compile
        /// time, so changing it means rebuilding them.
        /// </summary>
        public const string NewAzureKaResourceDeployment = "New-AzureKaResourceDeployment";
        public const string GetAzureKaResourceGroup = "Get-AzureKaResourceGroup";
        public const string GetAzureKaResource = "Get-AzureKaResource";
        public const string MoveAzureKaResource = "Move-AzureKaResource";
        public const string RemoveAzureKaResource = "Remove-AzureKaResource";
        public const string RemoveAzureKaVm = "Remove-AzureKaVm";
        public const string RemoveAzureKaResourceTag = "Remove-AzureKaResourceTag";
        public const string SetAzureKaResourceTag = "Set-AzureKaResourceTag";
    }
}
