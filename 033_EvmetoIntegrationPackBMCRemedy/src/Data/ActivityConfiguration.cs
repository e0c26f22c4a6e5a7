/*
 * Gathers the Remedy connection settings that an Orchestrator activity takes as inputs into one
 * RemedyConfiguration object, which callers pass on to a session. Each property reads and writes
 * straight through to that object, so the object always reflects the latest values the activity
 * framework has set.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    [ActivityData("BMC Remedy AR System")]
    public class ActivityConfiguration
    {
        /// <summary>
        /// Created once and never replaced; the RemedyConfiguration property hands out this same
        /// instance.
        /// </summary>
        private readonly RemedyConfiguration _config = new RemedyConfiguration();

        public RemedyConfiguration RemedyConfiguration { get { return _config; } }
        
        [ActivityInput("Remedy Server")]
        [ActivityOutput("Remedy Server", "The address of the Remedy AR System server.")]
        public string RemedyServer { get { return _config.RemedyServer; } set { _config.RemedyServer = value; } }

        [ActivityInput("User Name")]
        [ActivityOutput("User Name", "The username used to connect to the Remedy server.")]
        public string UserName { get { return _config.UserName; } set { _config.UserName = value; } }

        /// <summary>
        /// Marked as a protected input and, unlike the settings around it, published as no output.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get { return _config.Password; } set { _config.Password = value; } }

        [ActivityInput("Authentication")]
        [ActivityOutput("Authentication", "The authentication string used to connect to the Remedy server.")]
        public string Authentication { get { return _config.Authentication; } set { _config.Authentication = value; } }

        [ActivityInput("Show Display-Only Fields", Default = false)]
        public bool ShowDisplayOnly { get { return _config.ShowDisplayOnly; } set { _config.ShowDisplayOnly = value; } }

        [ActivityInput("Unicode Server", Default = false)]
        public bool UnicodeServer { get { return _config.UnicodeServer; } set { _config.UnicodeServer = value; } }
    }
}
