/*
 * Holds the connection settings shared by all activities. The server URL and API key go straight
 * into one IvantiServiceConfiguration, which ActivityBase hands to IvantiService. The
 * configuration file path is kept separately, with a computed default.
 */
using System;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Activities
{
    [ActivityData("Ivanti Service Manager Configuration")]
    public class IvantiServiceManagerConfiguration : IActivity
    {
        /// <summary>
        /// Created once and never replaced, so the ServerUrl and RestApiKey setters always write
        /// into the object that is later passed to the service.
        /// </summary>
        public IvantiServiceConfiguration ServiceConfig { get; } = new IvantiServiceConfiguration();

        [ActivityInput("Server URL")]
        public string ServerUrl
        {
            get => ServiceConfig.ServerUrl;
            set => ServiceConfig.ServerUrl = value;
        }

        [ActivityInput("REST API Key")]
        public string RestApiKey
        {
            get => ServiceConfig.RestApiKey;
            set => ServiceConfig.RestApiKey = value;
        }

        [ActivityInput("Configuration File Path")]
        public string ConfigFilePath { get; set; } = ConfigFilePathDefault;

        public void Design(IActivityDesigner designer) => designer
            .AddInput("Configuration File Path")
            .WithDefaultValue(ConfigFilePathDefault)
            .WithFileBrowser();

        public void Execute(IActivityRequest request, IActivityResponse response) { }

        /// <summary>
        /// Uses the 32-bit Program Files folder when that environment variable exists, as on 64-bit
        /// Windows, and otherwise falls back to the plain Program Files folder.
        /// </summary>
        private static string ProgramFilesX86 =>
            Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") ??
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        private static string ConfigFileName => "Evmeto.IntegrationPack.Ivanti.Configuration.json";
        /// <summary>
        /// Recomputed on every read. The identifier folder segment equals Display.IpGuid.
        /// </summary>
        public static string ConfigFilePathDefault =>
            ProgramFilesX86 + "\\Common Files\\Microsoft System Center 2012\\" +
            "Orchestrator\\Extensions\\Support\\Integration Toolkit\\031B06D9-2882-4E38-8B98-B7353D6F1E19\\" +
            ConfigFileName;
    }
}
