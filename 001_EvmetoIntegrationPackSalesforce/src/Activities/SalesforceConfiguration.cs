/*
 * Holds the Salesforce connection settings that activities receive as configuration data. Server
 * URL, consumer key, consumer secret and session timeout are exposed as inputs that read and write
 * straight through to one service config object. The default constructor also builds a storage
 * config from that same service config and a data folder under the machine-wide application data
 * directory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Evmeto.IntegrationLibrary.Salesforce.Storage;
using Evmeto.IntegrationPack.Salesforce.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Environment = System.Environment;


namespace Evmeto.IntegrationPack.Salesforce.Activities
{
    [ActivityData("Salesforce Configuration")]
    public class SalesforceConfiguration
    {
        /// <summary>
        /// Used as the last path segment, so a different schema value gives a separate data folder.
        /// </summary>
        private const string SchemaVersion = "Schema_v1.0";
        /// <summary>
        /// Used both as the starting service-config value and as the input's default, which keeps
        /// the two equal at 15.
        /// </summary>
        private const int DefaultSessionTimeoutMinutes = 15;

        public static string AppDataDirectory
        {
            get
            {
                // On a typical Windows install this resolves under C:\ProgramData, ending in the
                // product folder and then Schema_v1.0.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Evmeto Automation\Integration Pack for Salesforce",
                    SchemaVersion);
            }
        }

        public SalesforceConfiguration()
        {
            ServiceConfig = new SalesforceServiceConfig()
            {
                SessionTimeoutMinutes = DefaultSessionTimeoutMinutes
            };

            // ServiceConfig must be assigned before this line, because the storage config is built
            // from it.
            StorageConfig = new StorageConfig(ServiceConfig, AppDataDirectory);
        }
        /// <summary>
        /// Both objects are kept as given, with no null check. If serviceConfig is null, every
        /// input property below throws on access.
        /// </summary>
        public SalesforceConfiguration(SalesforceServiceConfig serviceConfig, StorageConfig storageConfig)
        {
            ServiceConfig = serviceConfig;
            StorageConfig = storageConfig;
        }

        public SalesforceServiceConfig ServiceConfig { get; }
        public StorageConfig StorageConfig { get; }

        [ActivityInput("Server URL")]
        public string ServerUrl
        {
            get
            {
                return ServiceConfig.ServerUrl;
            }

            set
            {
                ServiceConfig.ServerUrl = value;
            }
        }

        [ActivityInput("Consumer Key")]
        public string ClientId
        {
            get
            {
                return ServiceConfig.ClientId;
            }

            set
            {
                ServiceConfig.ClientId = value;
            }
        }

        /// <summary>
        /// Marked password protected for the activity designer; the value is still held on the
        /// service config like the other inputs.
        /// </summary>
        [ActivityInput("Consumer Secret", PasswordProtected = true)]
        public string ClientSecret
        {
            get
            {
                return ServiceConfig.ClientSecret;
            }

            set
            {
                ServiceConfig.ClientSecret = value;
            }
        }

        [ActivityInput("Session Timeout (Minutes)", Default = DefaultSessionTimeoutMinutes)]
        public int SessionTimeoutMinutes
        {
            get
            {
                return ServiceConfig.SessionTimeoutMinutes;
            }

            set
            {
                ServiceConfig.SessionTimeoutMinutes = value;
            }
        }
    }
}
