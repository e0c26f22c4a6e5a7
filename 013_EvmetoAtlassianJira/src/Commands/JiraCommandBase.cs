using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Licensing.Validator;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Base class to provide Jira-specific command functionality
    /// </summary>
    public abstract class JiraCommandBase : PSCmdlet
    {
        /// <summary>
        /// ModuleId of the licensing database table
        /// </summary>
        public const string ModuleId = "521B744B-E32D-4CC6-8E8E-9A211DE8503C";

        /// <summary>
        /// Connection should be supplied automatically at discovery time from the Hashtable output of New-JiraConnection.
        /// </summary>
        [ActivityInput]
        [ValidateNotNull]
        [Parameter(Mandatory = true, Position = 0)]
        public Hashtable Connection { get; set; }

        private protected abstract void DoProcessRecord(DomainMapper domainMapper);

        /// <inheritdoc />
        protected override void ProcessRecord()
        {
          // The licence is checked before the connection settings are read or an AppDomain is
          // created, so an invalid licence fails cheaply.
          ValidateLicense();

          // Runs before the AppDomain is created, so a missing mandatory setting throws before
          // anything has to be unloaded.
          var configuration = GetJiraConfiguration();

          var assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException("Could not determine assembly location.");
          // The child domain uses the assembly's own directory and its dll.config, so it reads its
          // own settings instead of the PowerShell host's configuration.
          var appDomainSetup = new AppDomainSetup
          {
            ApplicationBase = assemblyLocation,
            ConfigurationFile = Path.Combine(assemblyLocation, "Evmeto.Atlassian.Jira.dll.config")
          };
          // A new, uniquely named domain is created for every pipeline record and unloaded in the
          // finally block below.
          var appDomain = AppDomain.CreateDomain(Guid.NewGuid().ToString("D"), null, appDomainSetup);
          DomainMapper domainMapper = null;

          try
          {
                // DomainMapper is created inside the child domain, and calls on it cross the domain
                // boundary. The configuration is passed as its constructor argument.
                domainMapper = (DomainMapper)appDomain.CreateInstanceAndUnwrap(
                    Assembly.GetExecutingAssembly().FullName, // Full name (with namespace) so that it can be loaded in another appdomain
                    typeof(DomainMapper).FullName,  // Gets the full name (with namespace) for type in another appdomain
                    false,
                    BindingFlags.Default,
                    null,
                    new object[] { configuration }, // Constructor arguments
                    null,
                    null);
                DoProcessRecord(domainMapper);
          }
          finally
          {
                // The mapper is disposed before its domain is unloaded, because it cannot be
                // reached once the domain is gone.
                domainMapper?.Dispose();
                try
                {
                    AppDomain.Unload(appDomain);
                }
                catch (CannotUnloadAppDomainException ex)
                {
                    // A failed unload only produces a warning, so it does not hide an exception
                    // from DoProcessRecord or the successful output.
                    WriteWarning($"Could not unload AppDomain: {ex}");
                }
            }
        }

        /// <summary>
        /// Throws if the license is invalid.
        /// </summary>
        protected void ValidateLicense()
        {
            // This reads the LicenseKey entry directly from the Connection hashtable, separately
            // from the connection settings below.
            var licenseKey = new ValueConverter().Convert<string>(Connection["LicenseKey"]);
            if (string.IsNullOrEmpty(licenseKey))
            {
                throw ExceptionFactory.InvalidConnectionException("LicenseKey");
            }

            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        /// <summary>
        /// Enumerates the given objects and yields the items downstream.
        /// (This prevents PowerShell from converting an IEnumerable object to an array.)
        /// </summary>
        /// <param name="items"></param>
        protected void WriteObjects(IEnumerable<object> items)
        {
            // Passing true enumerates the items, so each one is written separately instead of as a
            // single collection object.
            WriteObject(items, true);
        }

        private string GetConnectionProperty(string name)
        {
            // A missing key or a null value becomes an empty string, so optional proxy settings
            // are never null.
            return Connection[name]?.ToString() ?? string.Empty;
        }

        private JiraConfiguration GetJiraConfiguration()
        {
            return new JiraConfiguration
            {
                WebServiceUrl = GetMandatoryConnectionProperty("JiraWebServiceUrl"),
                UserName = GetMandatoryConnectionProperty("Username"),
                Password = GetMandatoryConnectionProperty("ApiToken"),
                ProxyUrl = GetConnectionProperty("ProxyUrl"),
                ProxyDomain = GetConnectionProperty("ProxyDomain"),
                ProxyUserName = GetConnectionProperty("ProxyUserName"),
                ProxyPassword = GetConnectionProperty("ProxyPassword")
            };
        }

        private string GetMandatoryConnectionProperty(string name)
        {
            var property = GetConnectionProperty(name);

            // Whitespace-only values count as missing, so the exception names the connection key
            // that is absent.
            if (string.IsNullOrWhiteSpace(property))
            {
                throw ExceptionFactory.InvalidConnectionException(name);
            }

            return property;
        }
    }
}
