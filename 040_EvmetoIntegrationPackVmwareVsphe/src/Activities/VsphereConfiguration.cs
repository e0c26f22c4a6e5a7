/*
 * Holds the connection settings that Orchestrator stores for this integration pack. There is an
 * unnamed default set of user name, password and server URL, plus nine numbered sets that each
 * have their own configuration name. One certificate flag is shared by all the sets. The provider
 * and the validator reach the numbered sets by index, through helper-built property names.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;



namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [ActivityData("VMware vSphere Configuration")]
    public class VsphereConfiguration
    {
        /// <summary>
        /// Needed alongside the copy constructor, because declaring that constructor removes the
        /// implicit parameterless one.
        /// </summary>
        public VsphereConfiguration()
        {
        }

        /// <summary>
        /// Copies only the four connection values into the default set. ConfigurationName and all
        /// the numbered sets stay null.
        /// </summary>
        public VsphereConfiguration(VsphereServiceConfig serviceConfig)
        {
            UserName = serviceConfig.UserName;
            Password = serviceConfig.Password;
            ServerUrl = serviceConfig.ServerUrl;
            SkipCertificateValidation = serviceConfig.SkipCertificateValidation;
        }

        /// <summary>
        /// The validator does not check this name. The provider uses the unnumbered set whenever
        /// the chosen name is empty.
        /// </summary>
        [ActivityInput("Configuration Name")]
        public string ConfigurationName { get; set; }

        [ActivityInput("User Name")]
        public string UserName { get; set; }

        /// <summary>
        /// PasswordProtected marks the value as a secret input for Orchestrator.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// The validator requires this URL, together with the user name and password of the default
        /// set.
        /// </summary>
        [ActivityInput("Server URL")]
        public string ServerUrl { get; set; }


        /// <summary>
        /// The validator skips set 1 while its configuration name is empty. Otherwise it requires
        /// the set's user name, password and server URL.
        /// </summary>
        [ActivityInput("Configuration Name 1")]
        public string ConfigurationName1 { get; set; }

        [ActivityInput("User Name 1")]
        public string UserName1 { get; set; }

        [ActivityInput("Password 1", PasswordProtected = true)]
        public string Password1 { get; set; }

        [ActivityInput("Server URL 1")]
        public string ServerUrl1 { get; set; }


        /// <summary>
        /// Sets 2 to 9 follow the same pattern as set 1, and each set's four fields carry the same
        /// numeric suffix.
        /// </summary>
        [ActivityInput("Configuration Name 2")]
        public string ConfigurationName2 { get; set; }

        [ActivityInput("User Name 2")]
        public string UserName2 { get; set; }

        [ActivityInput("Password 2", PasswordProtected = true)]
        public string Password2 { get; set; }

        [ActivityInput("Server URL 2")]
        public string ServerUrl2 { get; set; }
        
        [ActivityInput("Configuration Name 3")]
        public string ConfigurationName3 { get; set; }

        [ActivityInput("User Name 3")]
        public string UserName3 { get; set; }

        [ActivityInput("Password 3", PasswordProtected = true)]
        public string Password3 { get; set; }

        [ActivityInput("Server URL 3")]
        public string ServerUrl3 { get; set; }


        [ActivityInput("Configuration Name 4")]
        public string ConfigurationName4 { get; set; }

        [ActivityInput("User Name 4")]
        public string UserName4 { get; set; }

        [ActivityInput("Password 4", PasswordProtected = true)]
        public string Password4 { get; set; }

        [ActivityInput("Server URL 4")]
        public string ServerUrl4 { get; set; }


        [ActivityInput("Configuration Name 5")]
        public string ConfigurationName5 { get; set; }

        [ActivityInput("User Name 5")]
        public string UserName5 { get; set; }

        [ActivityInput("Password 5", PasswordProtected = true)]
        public string Password5 { get; set; }

        [ActivityInput("Server URL 5")]
        public string ServerUrl5 { get; set; }


        [ActivityInput("Configuration Name 6")]
        public string ConfigurationName6 { get; set; }

        [ActivityInput("User Name 6")]
        public string UserName6 { get; set; }

        [ActivityInput("Password 6", PasswordProtected = true)]
        public string Password6 { get; set; }

        [ActivityInput("Server URL 6")]
        public string ServerUrl6 { get; set; }


        [ActivityInput("Configuration Name 7")]
        public string ConfigurationName7 { get; set; }

        [ActivityInput("User Name 7")]
        public string UserName7 { get; set; }

        [ActivityInput("Password 7", PasswordProtected = true)]
        public string Password7 { get; set; }

        [ActivityInput("Server URL 7")]
        public string ServerUrl7 { get; set; }


        [ActivityInput("Configuration Name 8")]
        public string ConfigurationName8 { get; set; }

        [ActivityInput("User Name 8")]
        public string UserName8 { get; set; }

        [ActivityInput("Password 8", PasswordProtected = true)]
        public string Password8 { get; set; }

        [ActivityInput("Server URL 8")]
        public string ServerUrl8 { get; set; }


        [ActivityInput("Configuration Name 9")]
        public string ConfigurationName9 { get; set; }

        [ActivityInput("User Name 9")]
        public string UserName9 { get; set; }

        [ActivityInput("Password 9", PasswordProtected = true)]
        public string Password9 { get; set; }

        [ActivityInput("Server URL 9")]
        public string ServerUrl9 { get; set; }


        /// <summary>
        /// This single flag applies to whichever set is chosen, because the provider copies it into
        /// every service config it builds. It defaults to false.
        /// </summary>
        [ActivityInput("Skip Certificate Validation", Default = false)]
        public bool SkipCertificateValidation { get; set; }
    }
}
