using System;
using System.Collections;
using System.IO;
using System.Management.Automation;
using System.Reflection;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;
using Evmeto.Management.Common.Licensing.Validator;
using static Evmeto.HaloItsm.Internal.Constants;

namespace Evmeto.HaloItsm.Commands
{
    /// <summary>
    /// Defines the interface for cmdlet wrappers which invoke functions in <see cref="IDomainMapper"/>.
    /// </summary>
    public abstract class HaloItsmCommandBase : PSCmdlet
    {
        /// <summary>
        /// Defines the default value for the Limit parameter in cmdlets which return a limited number of items.
        /// </summary>
        public const int DefaultLimit = 50;

        /// <summary>
        /// The unique identifier for licensing entitlement.
        /// </summary>
        public const string ModuleId = "4FAF9133-4B08-4D73-8B86-EDB5208A34D5";

        /// <summary>
        /// Gets or sets the connection details to the HaloITSM server.
        /// </summary>
        [Parameter(Position = 0, Mandatory = true)]
        [ValidateNotNull]
        [SmartParameter("Connection")]
        public Hashtable? Connection { get; set; }

        /// <summary>
        /// Processes a single record, and invokes the relevant method on <see cref="DomainMapper"/>.
        /// </summary>
        /// <param name="mapper">The module's internal domain mapping class.</param>
        private protected abstract void ProcessRecord(IDomainMapper mapper);

        /// <summary>
        /// Called by Windows PowerShell for each record accepted from pipeline input.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked before any connection field is read or an AppDomain is
            // created, so an invalid key fails without leaving a domain behind.
            ValidateLicense();

            // Connection fields are read before the domain exists. A missing field then throws
            // without needing an unload.
            var connectionInfo = GetConnectionInfo();
            // PowerShell calls this once per pipeline record, so each record gets a fresh
            // AppDomain that is unloaded again in the finally block.
            var domain = CreateAppDomain();

            try
            {
                // The mapper lives in the new domain, so every call made through it crosses the
                // AppDomain boundary.
                var mapper = domain.CreateInstanceInDomain<DomainMapper>(connectionInfo);
                ProcessRecord(mapper);
            }
            finally
            {
                // Unload failures become warnings rather than exceptions, so a failed unload never
                // hides an exception thrown by ProcessRecord.
                domain.Unload(e => WriteWarning($"Could not unload AppDomain: {e}"));
            }
        }

        /// <summary>
        /// Validates whether the cmdlet can execute based on the provided license key.
        /// </summary>
        protected void ValidateLicense()
        {
            var licenseKey = GetMandatoryProperty(Names.Configuration.LicenseKey);
            var validator = new EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        /// <summary>
        /// Creates an AppDomain for executing managed code with different .NET requirements.
        /// </summary>
        /// <returns>An <see cref="AppDomain"/> with which to create an instance of <see cref="DomainMapper"/>.</returns>
        private static AppDomain CreateAppDomain()
        {
            // Both the domain's base directory and its config file come from the directory of this
            // assembly, so the config file must ship next to the module DLL.
            var location = GetLocation();
            var setup = new AppDomainSetup
            {
                ApplicationBase = location,
                ConfigurationFile = Path.Combine(location, @"Evmeto.HaloItsm.dll.config"),
            };

            // A new GUID name keeps every domain name unique across records.
            return AppDomain.CreateDomain(Guid.NewGuid().ToString("D"), securityInfo: null, info: setup);
        }

        /// <summary>
        /// Gets the Web API connection information submitted to the cmdlet by PowerShell.
        /// </summary>
        /// <returns>The connection information.</returns>
        private ConnectionInfo GetConnectionInfo()
        {
            return new ConnectionInfo
            {
                ResourceUrl = GetMandatoryProperty(Names.Configuration.ResourceUrl),
                AuthorizationUrl = GetMandatoryProperty(Names.Configuration.AuthorizationUrl),
                ClientId = GetMandatoryProperty(Names.Configuration.ClientId),
                ClientSecret = GetMandatoryProperty(Names.Configuration.ClientSecret),
            };
        }

        /// <summary>
        /// Gets the value of a connection property from the <see cref="Connection"/> hashtable.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>The value of the connection property.</returns>
        private string? GetConnectionProperty(string name)
        {
            // A key missing from the hashtable yields null here rather than an exception.
            return Connection![name]?.ToString();
        }

        /// <summary>
        /// Gets the current executing directory for the module.
        /// </summary>
        /// <returns>The path to the executing <see langword="code"/>.</returns>
        private static string GetLocation()
        {
            // GetDirectoryName can return null, for example for a root path; that case is turned
            // into an exception here.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException("Could not load assembly location.");
        }

        /// <summary>
        /// Gets the value of a required property of the <see cref="Connection"/> hashtable.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>The value of the connection property.</returns>
        private string GetMandatoryProperty(string name)
        {
            // A null, empty or whitespace-only value throws the empty-field exception that names
            // the field, so callers always receive a usable string.
            return GetConnectionProperty(name).ThrowIfNullOrWhiteSpace(() => ExceptionFactory.EmptyConnectionFieldException(name));
        }
    }
}
