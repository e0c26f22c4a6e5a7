/*
 * Settings object for the SharePoint activity. Its properties read and write straight through to
 * one SharePointServiceConfig, which the activity hands to the SharePoint service. Its designer
 * adds a Configuration File Path input whose default points into the Integration Toolkit extension
 * folder under Program Files. Its Execute does nothing.
 */
using System;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Activities
{
    [ActivityData("SharePoint Configuration")]
    public class SharePointConfiguration : IActivity
    {
        /// <summary>
        /// Uses the PROGRAMFILES(X86) environment variable and falls back to the Program Files
        /// folder when that variable is not set.
        /// </summary>
        private static string ProgramFilesx86 => 
            Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") 
            ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        /// <summary>
        /// Built from ProgramFilesFolder, the toolkit extension path and ConfigFileName. Returns
        /// null when no Program Files folder is found.
        /// </summary>
        public static string ConfigurationFilePathDefault
        {
            get
            {
                if (!ProgramFilesFolder.IsNullOrEmpty())
                {
                    return ProgramFilesFolder +
                        @"\Common Files\Microsoft System Center 2012\" +
                        @"Orchestrator\Extensions\Support\Integration Toolkit\47ECD8EB-58B9-40D2-8B48-F19C542CB259\" +
                        ConfigFileName;
                }
                return null;
            }
        }

        /// <summary>
        /// A 32-bit process gets the x86 Program Files folder and a 64-bit process gets the native
        /// one, so the default path follows the bitness of the running process.
        /// </summary>
        private static string ProgramFilesFolder =>
            !Environment.Is64BitProcess ?
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) :
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        /// <summary>
        /// Every property below reads and writes this object. The constructor that takes a config
        /// replaces it, so the properties then edit the caller's instance.
        /// </summary>
        private readonly SharePointServiceConfig _spServiceConfig = new SharePointServiceConfig();

        public SharePointConfiguration()
        {
        }

        public SharePointConfiguration(SharePointServiceConfig spServiceConfig)
        {
            _spServiceConfig = spServiceConfig;
        }

        #region SharePoint-specific configuration

        [ActivityInput("SharePoint Admin User")]
        public string SharePointAdminUser
        {
            get => _spServiceConfig.UserName;
            set => _spServiceConfig.UserName = value;
        }

        [ActivityInput("SharePoint Admin Password", PasswordProtected = true)]
        public string SharePointAdminPassword
        {
            get => _spServiceConfig.Password;
            set => _spServiceConfig.Password = value;
        }

        [ActivityInput("SharePoint Resource URL")]
        public string SharePointResourceUrl
        {
            get => _spServiceConfig.ResourceUrl;
            set => _spServiceConfig.ResourceUrl = value;
        }

        [ActivityInput("SharePoint Admin URL")]
        public string SharePointTenantAdminUrl
        {
            get => _spServiceConfig.TenantAdminUrl;
            set => _spServiceConfig.TenantAdminUrl = value;
        }


        [ActivityInput("Configuration File Path")]
        public string ConfigurationFilePath
        {
            get => _spServiceConfig.ConfigFilePath;
            set => _spServiceConfig.ConfigFilePath = value;
        }

        #endregion

        #region IActivity implementation

        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Configuration File Path").
                WithDefaultValue(ConfigurationFilePathDefault).
                WithFileBrowser();
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // no-op - config must be returned to Ops manager
        }

        #endregion

        /// <summary>
        /// Exposes the same instance the properties write to, so values set on the properties reach
        /// the service.
        /// </summary>
        public SharePointServiceConfig SharePointServiceConfig => _spServiceConfig;

        public static string ConfigFileName => "Evmeto.IntegrationPack.Microsoft.Office365.Configuration.xml";

    }
}
