/*
 * Holds the Orchestrator connection settings (an ActivityData type) used to reach the SolarWinds
 * service. Most inputs are pass-through properties onto the SolarWindsServiceConfig created in the
 * constructor, so whatever Orchestrator sets lands directly in that object, which is exposed as
 * ServiceConfig. Only ConfigFilePath is stored on this class. It defaults to an XML file path
 * under the Program Files tree, built from the bitness of the process, a fixed folder chain, the
 * pack's identifier string and the file name.
 */
using System;

using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.IntegrationPack.SolarWinds.Strings;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
    [ActivityData("SolarWinds Configuration")]
    public class SolarWindsConfig : IActivity
    {
        /// <summary>
        /// ServiceConfig must exist before any setter runs, because every forwarding property
        /// dereferences it.
        /// </summary>
        public SolarWindsConfig()
        {
            ServiceConfig = new SolarWindsServiceConfig();
            ConfigFilePath = ConfigFilePathDefault;
        }

        /// <summary>
        /// The property is get-only, so the instance never changes; later property writes change it
        /// in place.
        /// </summary>
        public SolarWindsServiceConfig ServiceConfig { get; }

        #region Properties

        [ActivityInput(Display.ServerUrl)]
        public string ServerUrl
        {
            get { return ServiceConfig.ServerUrl; }
            set { ServiceConfig.ServerUrl = value; }
        }

        [ActivityInput(Display.UserName)]
        public string UserName
        {
            get { return ServiceConfig.UserName; }
            set { ServiceConfig.UserName = value; }
        }

        [ActivityInput(Display.Password, PasswordProtected = true)]
        public string Password
        {
            get { return ServiceConfig.Password; }
            set { ServiceConfig.Password = value; }
        }

        /// <summary>
        /// Attribute arguments must be compile-time constants, so DefaultRequestTimeoutSeconds has
        /// to be a const on SolarWindsServiceConfig.
        /// </summary>
        [ActivityInput(Display.RequestTimeoutSeconds, Default = SolarWindsServiceConfig.DefaultRequestTimeoutSeconds)]
        public int RequestTimeoutSeconds
        {
            get { return ServiceConfig.RequestTimeoutSeconds; }
            set { ServiceConfig.RequestTimeoutSeconds = value; }
        }

        [ActivityInput(Display.ProxyServerUrl)]
        public string ProxyServerUrl
        {
            get { return ServiceConfig.ProxyServerUrl; }
            set { ServiceConfig.ProxyServerUrl = value; }
        }

        [ActivityInput(Display.ProxyUserName)]
        public string ProxyUserName
        {
            get { return ServiceConfig.ProxyUserName; }
            set { ServiceConfig.ProxyUserName = value; }
        }

        [ActivityInput(Display.ProxyPassword, PasswordProtected = true)]
        public string ProxyPassword
        {
            get { return ServiceConfig.ProxyPassword; }
            set { ServiceConfig.ProxyPassword = value; }
        }

        [ActivityInput(Display.ProxyDomain)]
        public string ProxyDomain
        {
            get { return ServiceConfig.ProxyDomain; }
            set { ServiceConfig.ProxyDomain = value; }
        }

        /// <summary>
        /// This is the one input kept on this class instead of in ServiceConfig.
        /// </summary>
        [ActivityInput(Display.ConfigurationFilePath)]
        public string ConfigFilePath { get; set; }

        [ActivityInput(Display.SkipCertificateValidation, Default = false)]
        public bool SkipCertificateValidation
        {
            get { return ServiceConfig.SkipCertificateValidation; }
            set { ServiceConfig.SkipCertificateValidation = value; }
        }

        #endregion Properties

        public void Design(IActivityDesigner designer)
        {
            // The input name matches the ConfigurationFilePath attribute on ConfigFilePath, so
            // both refer to the same input. The default path is computed again at design time.
            designer.AddInput(Display.ConfigurationFilePath)
                .WithDefaultValue(ConfigFilePathDefault)
                .WithFileBrowser();
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
        }

        private static string ProgramFilesFolder
        {
            get
            {
                // A 64-bit process reads ProgramFiles and a 32-bit one reads ProgramFilesX86, so
                // the default path follows the bitness of the running process.
                return Environment.Is64BitProcess
                    ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                    : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        private static string IpGuid
        {
            get { return "65F05F21-8820-4EA0-B24F-7304E5BA450C"; }
        }

        private static string ConfigFileName
        {
            get { return "Evmeto.IntegrationPack.SolarWinds.Configuration.xml"; }
        }

        public static string ConfigFilePathDefault
        {
            get
            {
                // Returns null when IsNullOrEmpty holds for the folder. Otherwise, with a folder
                // of C:\Program Files, the result is C:\Program Files\Common Files\...\Integration
                // Toolkit\<IpGuid>\Evmeto.IntegrationPack.SolarWinds.Configuration.xml.
                return ProgramFilesFolder.IsNullOrEmpty() ? null : ProgramFilesFolder + "\\Common Files\\Microsoft System Center 2012\\Orchestrator\\Extensions\\Support\\Integration Toolkit\\" + IpGuid + "\\" + ConfigFileName;
            }
        }
    }
}
