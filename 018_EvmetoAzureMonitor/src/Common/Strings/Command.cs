/*
 * Holds the three command names as string constants so every reference uses one spelling.
 */
namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class Command
    {
        public const string GetAzureKaAlert = "Get-AzureKaAlert";
        public const string GetAzureKaAlertHistory = "Get-AzureKaAlertHistory";
        public const string SetAzureKaAlertState = "Set-AzureKaAlertState";
    }
}
