/*
 * Holds the WinRM connection settings shared by the configuration types that derive from it. Each
 * setting is an input, and every one except the password is also an output. The Exchange gateway
 * turns these values into its remote PowerShell connection. That covers server, port, user and
 * password, the SSL and certificate-check switches, and the open timeout.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    public class WinRmConfiguration
    {
        // WinRm

        [ActivityInput("WinRM Server")]
        [ActivityOutput("WinRM Server")] // so it can be passed to other activities with a Link Data
        public string WinRmServer { get; set; }

        /// <summary>
        /// The choices are the common WinRM HTTP and HTTPS ports. The default 5986 pairs with Use
        /// SSL, which defaults to true.
        /// </summary>
        [ActivityInput("WinRM Port", Options = "80,443,5985,5986", Default = "5986")]
        [ActivityOutput("WinRM Port")]
        public int WinRmPort { get; set; }

        [ActivityInput("WinRM User")]
        [ActivityOutput("WinRM User")]
        public string WinRmUser { get; set; }

        [ActivityInput("WinRM Password", PasswordProtected = true)]
        public string WinRmPassword { get; set; }

        [ActivityInput("Use SSL", Default = true)]
        [ActivityOutput("Use SSL")]
        public bool UseSsl { get; set; }

        /// <summary>
        /// These three switches relax certificate checks on the SSL connection, and all of them
        /// default to off.
        /// </summary>
        [ActivityInput("Skip CA Check", Default = false)]
        [ActivityOutput("Skip CA Check")]
        public bool SkipCaCheck { get; set; }

        [ActivityInput("Skip CN Check", Default = false)]
        [ActivityOutput("Skip CN Check")]
        public bool SkipCnCheck { get; set; }

        [ActivityInput("Skip Revocation Check", Default = false)]
        [ActivityOutput("Skip Revocation Check")]
        public bool SkipRevocationCheck { get; set; }

        /// <summary>
        /// Given in seconds; the gateway scales it to milliseconds for the connection open timeout.
        /// </summary>
        [ActivityInput("Open Timeout (seconds)", Default = 60)]
        [ActivityOutput("Open Timeout (seconds)")]
        public int OpenTimeoutSeconds { get; set; }
    }
}
