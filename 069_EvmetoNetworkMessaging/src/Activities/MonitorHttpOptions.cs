/*
 * Shared option set for the HTTP monitor, holding the configuration file path, server URI, realm
 * and security protocols that MonitorHttpActivity reads through its Configuration property.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Activities
{
    [ActivityData("Monitor HTTP")]
    public class MonitorHttpOptions : IActivity
    {
        /// <summary>
        /// URI and realm start empty rather than null; the other strings start null.
        /// </summary>
        public MonitorHttpOptions()
        {
            Uri = string.Empty;
            Realm = string.Empty;
        }

        [ActivityInput("Configuration File")]
        [ActivityOutput("Configuration File")]
        public string ConfigurationFile { get; set; }

        [ActivityInput("URI")]
        [ActivityOutput("URI")]
        public string Uri { get; set; }

        [ActivityInput]
        [ActivityOutput]
        public string Realm { get; set; }

        [ActivityInput("Security Protocols", Default = DefaultSecurityProtocol)]
        public string SecurityProtocols { get; set; }
        public const string DefaultSecurityProtocol = "Tls12";

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Configuration File").WithFileBrowser();
        }

        #region IActivity Members

        /// <summary>
        /// Does nothing at run time; the class only carries settings.
        /// </summary>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {

        }

        #endregion
    }
}
