/*
 * Holds the Autotask connection settings as an Orchestrator activity data type, so the designer
 * can collect them for the pack's activities. Every input property except the file path forwards
 * straight to one AutotaskServiceConfiguration created with the object. Setting an input therefore
 * writes into ServiceConfig, and reading it reads back from there. Design registers designer
 * defaults for the file path and for the three retry and timeout inputs. The default configuration
 * file path is built from the process's Program Files folder, the pack GUID and the pack name.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Autotask;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Autotask.Activities
{
    [ActivityData("Autotask Configuration")]
    public class AutotaskConfiguration : IActivity
    {
        #region ActivityInputs

        [ActivityInput("Server URL")]
        public string ServerUrl
        {
            get { return this.ServiceConfig.ServerUrl; }

            set
            {
                this.ServiceConfig.ServerUrl = value;
            }
        }

        [ActivityInput("Username")]
        public string Username
        {
            get { return this.ServiceConfig.Username; }

            set
            {
                this.ServiceConfig.Username = value;
            }
        }

        [ActivityInput("Secret", PasswordProtected = true)]
        public string Secret
        {
            get { return this.ServiceConfig.Secret; }

            set
            {
                this.ServiceConfig.Secret = value;
            }
        }

        [ActivityInput("API Integration Code")]
        public string ApiIntegrationCode
        {
            get { return this.ServiceConfig.ApiIntegrationCode; }

            set { this.ServiceConfig.ApiIntegrationCode = value; }
        }

        [ActivityInput("Web Proxy URL")]
        public string WebProxyUrl
        {
            get { return this.ServiceConfig.WebProxyUrl; }

            set
            {
                this.ServiceConfig.WebProxyUrl = value;
            }
        }

        [ActivityInput("Web Proxy Username")]
        public string WebProxyUsername
        {
            get { return this.ServiceConfig.WebProxyUsername; }

            set
            {
                this.ServiceConfig.WebProxyUsername = value;
            }
        }

        [ActivityInput("Web Proxy Password", PasswordProtected = true)]
        public string WebProxyPassword
        {
            get { return this.ServiceConfig.WebProxyPassword; }

            set
            {
                this.ServiceConfig.WebProxyPassword = value;
            }
        }

        [ActivityInput("Retry Count")]
        public int RetryCount
        {
            get { return this.ServiceConfig.RetryCount; }

            set
            {
                this.ServiceConfig.RetryCount = value;
            }
        }
        /// <summary>
        /// Only Design uses this value; the RetryCount property reports whatever ServiceConfig
        /// holds and does not fall back to it here.
        /// </summary>
        public static int RetryCountDefault = 5;

        [ActivityInput("Retry Interval (seconds)")]
        public int RetryIntervalSeconds
        {
            get { return this.ServiceConfig.RetryIntervalSeconds; }

            set
            {
                this.ServiceConfig.RetryIntervalSeconds = value;
            }
        }
        public static int RetryIntervalSecondsDefault = 30;

        [ActivityInput("HTTP Request Timeout (seconds)")]
        public int HttpRequestTimeoutSeconds
        {
            get { return this.ServiceConfig.HttpRequestTimeoutSeconds; }

            set
            {
                this.ServiceConfig.HttpRequestTimeoutSeconds = value;
            }
        }
        public static int HttpRequestTimeoutSecondsDefault = 100;

        #endregion ActivityInputs

        /// <summary>
        /// Created once per instance and never replaced, because the property is get-only, so the
        /// forwarding inputs above can rely on it being non-null from construction on.
        /// </summary>
        public AutotaskServiceConfiguration ServiceConfig { get; } = new AutotaskServiceConfiguration();

        /// <summary>
        /// Unlike the other inputs, this one keeps its own value. It is set per instance from
        /// ConfigFilePathDefault, which is null when the Program Files folder can't be found.
        /// </summary>
        [ActivityInput("Configuration File Path")]
        public string ConfigFilePath { get; set; } = ConfigFilePathDefault;

        #region Design

        /// <summary>
        /// Only four inputs get defaults; the server, credential and proxy inputs get none. The
        /// literal names repeat the ActivityInput attribute names above, so renaming one means
        /// renaming both.
        /// </summary>
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Configuration File Path")
                .WithDefaultValue(ConfigFilePathDefault)
                .WithFileBrowser();

            designer.AddInput("Retry Count")
                .WithDefaultValue(RetryCountDefault);

            designer.AddInput("Retry Interval (seconds)")
                .WithDefaultValue(RetryIntervalSecondsDefault);

            designer.AddInput("HTTP Request Timeout (seconds)")
                .WithDefaultValue(HttpRequestTimeoutSecondsDefault);
        }

        #endregion Design

        #region Execute

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
        }

        #endregion Execute

        #region Helper Properties

        /// <summary>
        /// A 64-bit process uses ProgramFiles and a 32-bit one uses ProgramFilesX86, and the folder
        /// is looked up again on every access.
        /// </summary>
        static string ProgramFilesFolder =>
            Environment.GetFolderPath(Environment.Is64BitProcess ? Environment.SpecialFolder.ProgramFiles : Environment.SpecialFolder.ProgramFilesX86);

        public static string ConfigFileName
        {
            // Built from the pack name, giving
            // "Evmeto.IntegrationPack.Autotask.Configuration.json".
            get { return $"{Domain.Display.IpName}.Configuration.json"; }
        }

        /// <summary>
        /// When the folder lookup yields null or empty, the default is null. Otherwise the path is
        /// Program Files, then the fixed Orchestrator Integration Toolkit support folder, then a
        /// subfolder named by the pack GUID, then ConfigFileName.
        /// </summary>
        public static string ConfigFilePathDefault => ProgramFilesFolder.IsNullOrEmpty()
                    ? (string)null
                    : ProgramFilesFolder + $@"\Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\{Domain.Display.IpGuid}\{ConfigFileName}";

        #endregion Helper Properties
    }
}
