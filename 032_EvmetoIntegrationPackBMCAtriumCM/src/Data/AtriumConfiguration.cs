using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    /// <summary>
    /// The configuration used to connect to Atrium CMDB.
    /// </summary>
    [ActivityData("BMC Atrium CMDB")]
    public class AtriumConfiguration
    {
        /// <summary>
        /// Gets or sets the address of the Atrium CMDB server. 
        /// </summary>
        /// <value>A string representing the address of the atrium server.</value>
        [ActivityInput("Server Address")]
        [ActivityOutput("Server Address", "The address of the Atrium CMDB server.")]
        public string ServerAddress { get; set; }

        /// <summary>
        /// Gets or sets the user name for connecting to Atrium CMDB.
        /// </summary>
        /// <value>A string representing the username.</value>
        [ActivityInput("User Name")]
        [ActivityOutput("User Name", "The user name used to connect to Atrium CMDB")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password for connecting to Atrium CMDB.
        /// </summary>
        /// <value>A string representing the password.</value>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the authentication string for connecting to Atrium CMDB.
        /// </summary>
        /// <value>A string representing the authentication string.</value>
        [ActivityInput("Authentication")]
        [ActivityOutput("Authentication", "The authentication string used to connect to Atrium CMDB")]
        public string Authentication { get; set; }
    }
}
