/*
 * Orchestrator data class holding up to ten vROps connection sets for a script activity. There is
 * an unnumbered default set plus sets numbered 1 to 9, each with a configuration name, server,
 * user name, password and authentication source, and one port is shared by all sets. The base
 * activity detects this type to load vROps connection info for the Configuration input chosen at
 * run time.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    [ActivityData("VMware vROps Script Configuration")]
    public class VropsScriptConfiguration : PowerCliConfigurationCommon
    {
        /// <summary>
        /// Name of the default set; the numbered sets below repeat these five inputs with a numeric
        /// suffix in both the property name and the label.
        /// </summary>
        [ActivityInput("Configuration Name")]
        public string ConfigurationName { get; set; }

        [ActivityInput("vROps Server")]
        public string Server { get; set; }

        [ActivityInput("vROps User Name")]
        public string UserName { get; set; }

        /// <summary>
        /// PasswordProtected asks Orchestrator to treat this input as a password; each numbered
        /// password carries the same flag.
        /// </summary>
        [ActivityInput("vROps Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// Each vROps set carries its own authentication source, and unlike the vSphere
        /// configuration this class has no protocol input.
        /// </summary>
        [ActivityInput("vROps Authentication Source")]
        public string AuthSource { get; set; }

        /// <summary>
        /// First numbered set; its fields mirror the default set's five inputs.
        /// </summary>
        [ActivityInput("Configuration Name 1")]
        public string ConfigurationName1 { get; set; }

        [ActivityInput("vROps Server 1")]
        public string Server1 { get; set; }

        [ActivityInput("vROps User Name 1")]
        public string UserName1 { get; set; }

        [ActivityInput("vROps Password 1", PasswordProtected = true)]
        public string Password1 { get; set; }

        [ActivityInput("vROps Authentication Source 1")]
        public string AuthSource1 { get; set; }

        /// <summary>
        /// Sets 2 to 9 follow the same five-input pattern, and only the suffix changes.
        /// </summary>
        [ActivityInput("Configuration Name 2")]
        public string ConfigurationName2 { get; set; }

        [ActivityInput("vROps Server 2")]
        public string Server2 { get; set; }

        [ActivityInput("vROps User Name 2")]
        public string UserName2 { get; set; }

        [ActivityInput("vROps Password 2", PasswordProtected = true)]
        public string Password2 { get; set; }

        [ActivityInput("vROps Authentication Source 2")]
        public string AuthSource2 { get; set; }

        [ActivityInput("Configuration Name 3")]
        public string ConfigurationName3 { get; set; }

        [ActivityInput("vROps Server 3")]
        public string Server3 { get; set; }

        [ActivityInput("vROps User Name 3")]
        public string UserName3 { get; set; }

        [ActivityInput("vROps Password 3", PasswordProtected = true)]
        public string Password3 { get; set; }

        [ActivityInput("vROps Authentication Source 3")]
        public string AuthSource3 { get; set; }

        [ActivityInput("Configuration Name 4")]
        public string ConfigurationName4 { get; set; }

        [ActivityInput("vROps Server 4")]
        public string Server4 { get; set; }

        [ActivityInput("vROps User Name 4")]
        public string UserName4 { get; set; }

        [ActivityInput("vROps Password 4", PasswordProtected = true)]
        public string Password4 { get; set; }

        [ActivityInput("vROps Authentication Source 4")]
        public string AuthSource4 { get; set; }

        [ActivityInput("Configuration Name 5")]
        public string ConfigurationName5 { get; set; }

        [ActivityInput("vROps Server 5")]
        public string Server5 { get; set; }

        [ActivityInput("vROps User Name 5")]
        public string UserName5 { get; set; }

        [ActivityInput("vROps Password 5", PasswordProtected = true)]
        public string Password5 { get; set; }

        [ActivityInput("vROps Authentication Source 5")]
        public string AuthSource5 { get; set; }

        [ActivityInput("Configuration Name 6")]
        public string ConfigurationName6 { get; set; }

        [ActivityInput("vROps Server 6")]
        public string Server6 { get; set; }

        [ActivityInput("vROps User Name 6")]
        public string UserName6 { get; set; }

        [ActivityInput("vROps Password 6", PasswordProtected = true)]
        public string Password6 { get; set; }

        [ActivityInput("vROps Authentication Source 6")]
        public string AuthSource6 { get; set; }

        [ActivityInput("Configuration Name 7")]
        public string ConfigurationName7 { get; set; }

        [ActivityInput("vROps Server 7")]
        public string Server7 { get; set; }

        [ActivityInput("vROps User Name 7")]
        public string UserName7 { get; set; }

        [ActivityInput("vROps Password 7", PasswordProtected = true)]
        public string Password7 { get; set; }

        [ActivityInput("vROps Authentication Source 7")]
        public string AuthSource7 { get; set; }

        [ActivityInput("Configuration Name 8")]
        public string ConfigurationName8 { get; set; }

        [ActivityInput("vROps Server 8")]
        public string Server8 { get; set; }

        [ActivityInput("vROps User Name 8")]
        public string UserName8 { get; set; }

        [ActivityInput("vROps Password 8", PasswordProtected = true)]
        public string Password8 { get; set; }

        [ActivityInput("vROps Authentication Source 8")]
        public string AuthSource8 { get; set; }

        /// <summary>
        /// Set 9 is the last numbered set, which gives ten sets in all when the default set is
        /// counted.
        /// </summary>
        [ActivityInput("Configuration Name 9")]
        public string ConfigurationName9 { get; set; }

        [ActivityInput("vROps Server 9")]
        public string Server9 { get; set; }

        [ActivityInput("vROps User Name 9")]
        public string UserName9 { get; set; }

        [ActivityInput("vROps Password 9", PasswordProtected = true)]
        public string Password9 { get; set; }

        [ActivityInput("vROps Authentication Source 9")]
        public string AuthSource9 { get; set; }

        /// <summary>
        /// One port is shared by every vROps set. The input offers 80 and 443, defaults to 443, and
        /// is held as a string rather than a number.
        /// </summary>
        [ActivityInput("vROps Port", Options = "80,443", Default = "443")]
        public string Port { get; set; }
    }
}
