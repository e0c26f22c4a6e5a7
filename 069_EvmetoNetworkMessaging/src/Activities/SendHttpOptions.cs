/*
 * Shared option set for sending HTTP. It holds the configuration file, target URI, credentials, an
 * optional client certificate, certificate-error handling and security protocols, and does no work
 * at run time.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.IO;

namespace Evmeto.NetworkMessaging.Activities
{
    [ActivityData("Send HTTP")]
    public class SendHttpOptions : IActivity
    {
        /// <summary>
        /// Only Uri gets an empty-string default; the other strings start null.
        /// </summary>
        public SendHttpOptions()
        {
            Uri = string.Empty;
        }

        [ActivityInput("Configuration File")]
        [ActivityOutput("Configuration File")]
        public string ConfigurationFile { get; set; }

        [ActivityInput("URI")]
        [ActivityOutput("URI")]
        public string Uri { get; set; }

        [ActivityInput]
        [ActivityOutput]
        public string User { get; set; }

        [ActivityInput]
        [ActivityOutput]
        public string Domain { get; set; }

        /// <summary>
        /// Password is an input only, with no matching output, and is entered as protected.
        /// </summary>
        [ActivityInput(PasswordProtected = true)]
        public string Password { get; set; }

        [ActivityInput("Client Certificate")]
        [ActivityOutput("Client Certificate")]
        public FileInfo Certificate { get; set; }

        [ActivityInput("Ignore Certificate Errors", Default = "False")]
        [ActivityOutput("Ignore Certificate Errors")]
        public bool IgnoreCertificateErrors { get; set; }
        
        /// <summary>
        /// Defaults to the Tls12 constant below; it is an input only, with no output.
        /// </summary>
        [ActivityInput("Security Protocols", Default = DefaultSecurityProtocol)]
        public string SecurityProtocols { get; set; }
        public const string DefaultSecurityProtocol = "Tls12";

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Configuration File").WithFileBrowser();
        }

        #region IActivity Members

        public void Execute(IActivityRequest request, IActivityResponse response)
        {

        }

        #endregion
    }
}
