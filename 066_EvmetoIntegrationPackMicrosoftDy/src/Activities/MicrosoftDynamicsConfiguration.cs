using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    /// <summary>
    /// Configuration object for the pack: the connection inputs all read and write through
    /// ServiceConfig, so the two always agree.
    /// </summary>
    [ActivityData("Microsoft Dynamics 365 Configuration")]
    public class MicrosoftDynamicsConfiguration : IActivity
    {
        /// <summary>
        /// Create a new MicrosoftDynamicsConfiguration with default values for properties of ServiceConfig
        /// </summary>
        public MicrosoftDynamicsConfiguration()
        {
            // The default constructor leaves ServiceConfig with whatever defaults
            // DynamicsServiceConfig itself provides.
            ServiceConfig = new DynamicsServiceConfig();
            
            // Can be null when no Program Files folder is resolved; see ConfigFilePathDefault.
            ConfigFilePath = ConfigFilePathDefault;
        }

        /// <summary>
        /// This contructor uses DynamicsServiceConfig as an input. 
        /// </summary>
        /// <param name="serviceConfig">You can supply a partially configured instance </param>
        public MicrosoftDynamicsConfiguration(DynamicsServiceConfig serviceConfig)
        {
            // serviceConfig must not be null: every wrapped input property dereferences
            // ServiceConfig, and it has no setter to replace it later.
            ServiceConfig = serviceConfig;

            // The file path is not part of DynamicsServiceConfig, so it gets the default in both
            // constructors.
            ConfigFilePath = ConfigFilePathDefault;
        }

        /// <summary>
        /// The activities in this product all need a IDynamicsService in order to communicate to the cloud. 
        /// Properties of ServiceConfig are needed to create a DynamicsService object. 
        /// </summary>
        public DynamicsServiceConfig ServiceConfig { get; }

        /// <summary>
        /// The default here is the attribute default only; Design declares no defaults for these
        /// inputs.
        /// </summary>
        [ActivityInput("Discovery Service URL", Default = "https://globaldisco.crm.dynamics.com/api/discovery/v2.0/Instances")]
        public string DiscoveryServiceUrl
        {
            // Pass-through: getting or setting the input reads or changes the shared ServiceConfig
            // instance.
            get => ServiceConfig.DiscoveryServiceUrl;
            set => ServiceConfig.DiscoveryServiceUrl = value;
        }

        [ActivityInput("Service URL")]
        public string ServiceUrl
        {
            get => ServiceConfig.ServiceUrl;
            set => ServiceConfig.ServiceUrl = value;
        }

        [ActivityInput("Organization Unique Name")]
        public string OrganizationUniqueName
        {
            get => ServiceConfig.OrganizationUniqueName;
            set => ServiceConfig.OrganizationUniqueName = value;
        }


        [ActivityInput("User Name")]
        public string UserName
        {
            get => ServiceConfig.UserName;
            set => ServiceConfig.UserName = value;
        }

        /// <summary>
        /// PasswordProtected masks the value in the platform; it is still held as plain text in
        /// ServiceConfig.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password
        {
            get => ServiceConfig.Password;
            set => ServiceConfig.Password = value;
        }

        [ActivityInput("Client ID")]
        public string ClientId
        {
            get => ServiceConfig.ClientId;
            set => ServiceConfig.ClientId = value;
        }

        /// <summary>
        /// Masked like Password, and stored the same way.
        /// </summary>
        [ActivityInput("Client Secret", PasswordProtected = true)]
        public string ClientSecret
        {
            get => ServiceConfig.ClientSecret;
            set => ServiceConfig.ClientSecret = value;
        }

        /// <summary>
        /// A 32-bit process gets the x86 Program Files folder, so the default path matches the
        /// folder that process would see.
        /// </summary>
        private static string ProgramFilesFolder => (!Environment.Is64BitProcess)
                ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
                : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        /// <summary>
        /// Fixed folder name in the default configuration path; changing it moves where the file is
        /// looked for.
        /// </summary>
        private static string IpGuid { get; } = "B3D9AF17-40AD-431D-8763-CB86B66B4E74";
        /// <summary>
        /// File name appended as the last segment of ConfigFilePathDefault.
        /// </summary>
        private static string ConfigFileName { get; } = $"Evmeto.IntegrationPack.Microsoft.Dynamics.Configuration.xml";

        /// <summary>
        /// Unlike the connection inputs, this is kept on the activity and not in ServiceConfig.
        /// </summary>
        [ActivityInput("Configuration File Path")]
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Built from ProgramFilesFolder, a fixed Orchestrator extension support path, IpGuid and
        /// ConfigFileName; null when the Program Files folder is null or empty.
        /// </summary>
        private static string ConfigFilePathDefault =>
            !ProgramFilesFolder.IsNullOrEmpty()
                ? $@"{ProgramFilesFolder}\Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\{IpGuid}\{ConfigFileName}"
                : null;

        #region Design

        /// <summary>
        /// Describes activity for the Visual Studio IP Designer. Instance fields should not be used as they will not work reliably. 
        /// Inputs and outputs should only be shown if they are required for the user to design. 
        /// Default values need to be explicitly declared and are not carried over from input attributes.
        /// </summary>
        public void Design(IActivityDesigner designer)
        {
            // The default is repeated here because input attribute defaults are not carried into
            // the designer.
            designer.AddInput("Configuration File Path").WithDefaultValue(ConfigFilePathDefault).WithFileBrowser();
        }

        #endregion

        #region Execute

        /// <summary>
        /// The main thread of execution for this activity. 
        /// Compare with monitors, which can also be put on a designer canvas, but focus on the decision if a workflow should be run or not.
        /// </summary>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {
        }

        #endregion

    }
}
