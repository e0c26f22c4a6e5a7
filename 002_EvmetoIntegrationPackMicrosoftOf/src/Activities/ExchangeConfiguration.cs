/*
 * Holds the settings for the Exchange activity, adding Exchange admin credentials and connection
 * retry settings to the inherited WinRM settings. The retry count and interval drive the retry
 * loop in the Exchange Online gateway, where a count of zero turns retrying off.
 */
using Evmeto.Common.Extensions;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    [ActivityData("Exchange Configuration")]
    public class ExchangeConfiguration : WinRmConfiguration
    {
        [ActivityInput("Exchange Admin User")]
        [ActivityOutput("Exchange Admin User")] // so it can be passed to other activities with a Link Data
        public string ExchangeAdminUser { get; set; }

        [ActivityInput("Exchange Admin Password", PasswordProtected = true)]
        public string ExchangeAdminPassword { get; set; }

        /// <summary>
        /// Number of reconnect attempts after the first failed connect, used only for the listed
        /// throttling and session errors.
        /// </summary>
        [ActivityInput("Connect Retry Count", Default = 5)]
        [ActivityOutput("Connect Retry Count")]
        public int ConnectRetryCount { get; set; }

        [ActivityInput("Connect Retry Interval (seconds)", Default = 40)]
        [ActivityOutput("Connect Retry Interval (seconds)")]
        public int ConnectRetryIntervalSeconds { get; set; }
    }
}
