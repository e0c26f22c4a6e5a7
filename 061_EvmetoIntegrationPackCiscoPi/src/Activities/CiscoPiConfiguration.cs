/*
 * Configuration object shown in Orchestrator, whose input properties all read and write one
 * CiscoPiServiceConfig, so the values a user enters land in the object that ActivityBase passes to
 * CiscoPiService and DesignContext. The parameterless constructor starts with a fresh service
 * config, while the other shares the one it is given. Design adds the configuration-file input
 * with a default path under Program Files and a file browser; Execute does nothing.
 */
using System;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Activities
{
    [ActivityData("Cisco Prime Infrastructure Configuration")]
    public class CiscoPiConfiguration : IActivity
    {
        /// <summary>
        /// No property keeps its own copy; each one forwards to this object.
        /// </summary>
        private readonly CiscoPiServiceConfig _serviceConfig = new CiscoPiServiceConfig();

        public CiscoPiConfiguration()
        {
        }

        /// <summary>
        /// Passing null leaves the field null, so any later property getter or setter throws.
        /// </summary>
        public CiscoPiConfiguration(CiscoPiServiceConfig serviceConfig)
        {
            _serviceConfig = serviceConfig;
        }

        public CiscoPiServiceConfig ServiceConfig => _serviceConfig;
        [ActivityInput("Cisco Prime Infrastructure Server")]
        public string Server
        {
            get => ServiceConfig.Server;
            set => ServiceConfig.Server = value;
        }

        [ActivityInput("User Name")]
        [ActivityOutput("User Name")]
        public string UserName
        {
            get => ServiceConfig.UserName;
            set => ServiceConfig.UserName = value;
        }

        /// <summary>
        /// PasswordProtected masks the value in the designer; it is not exposed as an output.
        /// </summary>
        [ActivityInput("Password", PasswordProtected = true)]
        public string Password
        {
            get => ServiceConfig.Password;
            set => ServiceConfig.Password = value;
        }
        
        /// <summary>
        /// The numeric defaults come from constants on CiscoPiServiceConfig; ActivityBase later
        /// enforces 50 to 1000 for Max Batch Results only.
        /// </summary>
        [ActivityInput("Request Timeout (seconds)", Default = CiscoPiServiceConfig.RequestTimeoutSecondsDefault)]
	    public int RequestTimeoutSeconds
	    {
		    get => ServiceConfig.RequestTimeoutSeconds;
		    set => ServiceConfig.RequestTimeoutSeconds = value;
	    }

		[ActivityInput("Max Batch Results", Default = CiscoPiServiceConfig.MaxBatchResultsDefault)]
	    public int MaxBatchResults
	    {
		    get => ServiceConfig.MaxBatchResults;
		    set => ServiceConfig.MaxBatchResults = value;
	    }

		[ActivityInput("Batch Interval (milliseconds)", Default = CiscoPiServiceConfig.BatchIntervalMillisecondsDefault)]
	    public int BatchIntervalMilliseconds
	    {
		    get => ServiceConfig.BatchIntervalMilliseconds;
		    set => ServiceConfig.BatchIntervalMilliseconds = value;
	    }

		[ActivityInput("Max Retry Count", Default = CiscoPiServiceConfig.MaxRetryCountDefault)]
	    public int MaxRetryCount
	    {
		    get => ServiceConfig.MaxRetryCount;
		    set => ServiceConfig.MaxRetryCount = value;
	    }

		[ActivityInput("Retry Interval (seconds)", Default = CiscoPiServiceConfig.RetryIntervalSecondsDefault)]
	    public int RetryIntervalSeconds
	    {
		    get => ServiceConfig.RetryIntervalSeconds;
		    set => ServiceConfig.RetryIntervalSeconds = value;
	    }

		[ActivityInput("Configuration File Path")]
        [ActivityOutput("Configuration File Path")]
        public string ConfigFilePath
        {
            get => ServiceConfig.ConfigFilePath;
            set => ServiceConfig.ConfigFilePath = value;
        }

		[ActivityInput("Skip Certificate Validation", Default = false)]
	    [ActivityOutput("Skip Certificate Validation")]
	    public bool SkipCertificateValidation
	    {
		    get => ServiceConfig.SkipCertificateValidation;
		    set => ServiceConfig.SkipCertificateValidation = value;
	    }

		/// <summary>
		/// Only the file-path input gets extra design behaviour; the attribute-declared inputs need
		/// no call here.
		/// </summary>
		public void Design(IActivityDesigner designer)
        {
            designer
                .AddInput("Configuration File Path")
                .WithDefaultValue(ConfigFilePathDefault)
                .WithFileBrowser();
        }

	    /// <summary>
	    /// Empty on purpose of the interface: the configuration object produces no run-time output
	    /// of its own.
	    /// </summary>
	    public void Execute(IActivityRequest request, IActivityResponse response)
	    {
	    }

		/// <summary>
		/// Picks the folder to match process bitness: a 64-bit process gets ProgramFiles and a
		/// 32-bit process gets ProgramFilesX86.
		/// </summary>
		private static string ProgramFilesFolder
        {
            get
            {
                return Environment.Is64BitProcess
                    ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                    : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            }
        }

        /// <summary>
        /// Recomputed on each read; with ProgramFilesFolder "C:\Program Files" the result is that
        /// folder followed by the fixed Common Files subpath, and an empty folder gives a null
        /// default.
        /// </summary>
        public static string ConfigFilePathDefault => !ProgramFilesFolder.IsNullOrEmpty()
            ? $"{ProgramFilesFolder}\\Common Files\\Microsoft System Center 2012\\Orchestrator\\Extensions\\Support\\Integration Toolkit\\022A33CF-0B57-4DF5-BBC2-FA21B625C8C4\\Evmeto.IntegrationPack.Cisco.Pi.Configuration_3.10.xml"
            : null;
    }
}
