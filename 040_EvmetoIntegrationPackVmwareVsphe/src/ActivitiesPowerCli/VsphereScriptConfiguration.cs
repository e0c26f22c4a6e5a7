/*
 * Orchestrator data class holding up to ten vSphere connection sets. There is an unnumbered
 * default set plus sets numbered 1 to 9, each with a configuration name, server, user name and
 * password, and a protocol and port are shared by all sets. VsphereConnectionInfoProvider turns a
 * chosen configuration name into one set's credentials. VsphereScriptConfigurationValidator checks
 * that the default set and every named numbered set are complete.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    [ActivityData("VMware vSphere Script Configuration")]
    public class VsphereScriptConfiguration :
        PowerCliConfigurationCommon
    {
        /// <summary>
        /// The default set is used when the Configuration input is empty or resolves to no numbered
        /// index.
        /// </summary>
        [ActivityInput("Configuration Name")]
        public string ConfigurationName { get; set; }

        /// <summary>
        /// The validator always requires the default set's server, user name and password.
        /// </summary>
        [ActivityInput("vSphere Server")]
        public string Server { get; set; }

        [ActivityInput("vSphere User Name")]
        public string UserName { get; set; }

        /// <summary>
        /// PasswordProtected asks Orchestrator to treat this input as a password; each numbered
        /// password carries the same flag.
        /// </summary>
        [ActivityInput("vSphere Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// The provider and validator read the numbered sets through property names built from an
        /// index, so renaming these properties changes what those lookups find.
        /// </summary>
        [ActivityInput("Configuration Name 1")]
        public string ConfigurationName1 { get; set; }

        /// <summary>
        /// A numbered set's server, user name and password are checked only when its configuration
        /// name is non-empty.
        /// </summary>
        [ActivityInput("vSphere Server 1")]
        public string Server1 { get; set; }

        [ActivityInput("vSphere User Name 1")]
        public string UserName1 { get; set; }

        [ActivityInput("vSphere Password 1", PasswordProtected = true)]
        public string Password1 { get; set; }

        [ActivityInput("Configuration Name 2")]
        public string ConfigurationName2 { get; set; }

        [ActivityInput("vSphere Server 2")]
        public string Server2 { get; set; }

        [ActivityInput("vSphere User Name 2")]
        public string UserName2 { get; set; }

        [ActivityInput("vSphere Password 2", PasswordProtected = true)]
        public string Password2 { get; set; }

        [ActivityInput("Configuration Name 3")]
        public string ConfigurationName3 { get; set; }

        [ActivityInput("vSphere Server 3")]
        public string Server3 { get; set; }

        [ActivityInput("vSphere User Name 3")]
        public string UserName3 { get; set; }

        [ActivityInput("vSphere Password 3", PasswordProtected = true)]
        public string Password3 { get; set; }

        [ActivityInput("Configuration Name 4")]
        public string ConfigurationName4 { get; set; }

        [ActivityInput("vSphere Server 4")]
        public string Server4 { get; set; }

        [ActivityInput("vSphere User Name 4")]
        public string UserName4 { get; set; }

        [ActivityInput("vSphere Password 4", PasswordProtected = true)]
        public string Password4 { get; set; }

        [ActivityInput("Configuration Name 5")]
        public string ConfigurationName5 { get; set; }

        [ActivityInput("vSphere Server 5")]
        public string Server5 { get; set; }

        [ActivityInput("vSphere User Name 5")]
        public string UserName5 { get; set; }

        [ActivityInput("vSphere Password 5", PasswordProtected = true)]
        public string Password5 { get; set; }

        [ActivityInput("Configuration Name 6")]
        public string ConfigurationName6 { get; set; }

        [ActivityInput("vSphere Server 6")]
        public string Server6 { get; set; }

        [ActivityInput("vSphere User Name 6")]
        public string UserName6 { get; set; }

        [ActivityInput("vSphere Password 6", PasswordProtected = true)]
        public string Password6 { get; set; }

        [ActivityInput("Configuration Name 7")]
        public string ConfigurationName7 { get; set; }

        [ActivityInput("vSphere Server 7")]
        public string Server7 { get; set; }

        [ActivityInput("vSphere User Name 7")]
        public string UserName7 { get; set; }

        [ActivityInput("vSphere Password 7", PasswordProtected = true)]
        public string Password7 { get; set; }

        [ActivityInput("Configuration Name 8")]
        public string ConfigurationName8 { get; set; }

        [ActivityInput("vSphere Server 8")]
        public string Server8 { get; set; }

        [ActivityInput("vSphere User Name 8")]
        public string UserName8 { get; set; }

        [ActivityInput("vSphere Password 8", PasswordProtected = true)]
        public string Password8 { get; set; }

        /// <summary>
        /// Last numbered set in this class.
        /// </summary>
        [ActivityInput("Configuration Name 9")]
        public string ConfigurationName9 { get; set; }

        [ActivityInput("vSphere Server 9")]
        public string Server9 { get; set; }

        [ActivityInput("vSphere User Name 9")]
        public string UserName9 { get; set; }

        [ActivityInput("vSphere Password 9", PasswordProtected = true)]
        public string Password9 { get; set; }

        /// <summary>
        /// Shared by every set: the provider copies it into each connection info whichever set is
        /// chosen, and the validator does not check it.
        /// </summary>
        [ActivityInput("vSphere Protocol", Options = "https,http", Default = "https")]
        public string Protocol { get; set; }

        /// <summary>
        /// Also shared by all sets; it is held as a string, offered as 80 or 443, and defaults to
        /// 443.
        /// </summary>
        [ActivityInput("vSphere Port", Options = "80,443", Default = "443")]
        public string Port { get; set; }
    }
}
