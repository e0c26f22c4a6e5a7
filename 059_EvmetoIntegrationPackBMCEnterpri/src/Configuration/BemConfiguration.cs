/*
 * Holds the connection settings chosen for an activity: primary and backup cell, retry delay, and
 * the cell-response and query timeouts. It adds these to the host, port, protocol and timeout
 * settings it inherits. Its Design adds the protocol picker, and Execute does nothing because the
 * object only carries data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Configuration
{
    [ActivityData("Connection Configuration")]
    public class BemConfiguration : ConfigurationBase, IActivity
    {
        private const int DefaultCellResponseTimeout = 6;
        private const int DefaultQueryTimeout = 30;
        private const int RetryDelayDefault = 0;
        
        /// <summary>
        /// Offered as the Protocol list, with HTTPS preselected in Design.
        /// </summary>
        public static object[] Protocols = { "HTTP", "HTTPS" };

        [ActivityInput("Primary Cell Name")]
        [ActivityOutput("Primary Cell Name")]
        public string PrimaryCellName { get; set; }

        [ActivityInput("Backup Cell Name")]
        [ActivityOutput("Backup Cell Name")]
        public string BackupCellName { get; set; }

        /// <summary>
        /// Defaults to 0, so the backup retry starts without waiting.
        /// </summary>
        [ActivityInput("Retry Delay (seconds)", Default = RetryDelayDefault)]
        [ActivityOutput("Retry Delay (seconds)")]
        public int RetryDelay { get; set; }

        [ActivityInput("Cell Response Timeout (seconds)", Default = DefaultCellResponseTimeout)]
        [ActivityOutput("Cell Response Timeout (seconds)")]
        public int CellResponseTimeout { get; set; }

        [ActivityInput("Query Timeout (seconds)", Default = DefaultQueryTimeout)]
        [ActivityOutput("Query Timeout (seconds)")]
        public int QueryTimeout { get; set; }
        
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Protocol")
                .WithListBrowser(Protocols)
                .WithDefaultValue("HTTPS");
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
        }
    }
}
