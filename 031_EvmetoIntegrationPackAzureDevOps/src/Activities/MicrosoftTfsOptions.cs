/*
 * Connection settings shared by the activities, shown in Orchestrator as "Azure DevOps
 * Configuration". Because the base class also marks Configuration as an output, Server URL and
 * User Name are published. The authentication option strings must match, ignoring case, the
 * literals that CreateTfsClient compares.
 */
using System.IO;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    [ActivityData("Azure DevOps Configuration")]
    public class MicrosoftTfsOptions
    {
        [ActivityInput("Authentication Type",
            Options = "Windows Authentication,Personal Access Token,Managed Identity",
            Default = "Windows Authentication")]
        public string AuthenticationType { get; set; }

        [ActivityInput("Server URL")]
        [ActivityOutput("Server URL", "The DevOps server address.")]
        public string TfsServer { get; set; }

        [ActivityInput("User Name")]
        [ActivityOutput("User Name", "The user name used to connect to DevOps")]
        public string UserName { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        [ActivityInput("Managed Identity Client Id")]
        public string ManagedIdentityClientId { get; set; }

        [ActivityInput("Personal Access Token", PasswordProtected = true)]
        public string PersonalAccessToken { get; set; }

        /// <summary>
        /// Honoured only when the client is built at design time; at run time the credentials are
        /// still checked.
        /// </summary>
        [ActivityInput("Entra ID Sign-on (Designer only)", Default = false)]
        public bool UseAzureInteractiveInDesigner { get; set; }

        /// <summary>
        /// The custom activities pass its string form, the path, to their commands during design.
        /// </summary>
        [ActivityInput("Custom Config File")]
        public System.IO.FileInfo CustomConfigFile { get; set; }

        [ActivityInput("Skip Certificate Validation", Default = false)]
        public bool SkipCertificateValidation { get; set; }
    }
}
