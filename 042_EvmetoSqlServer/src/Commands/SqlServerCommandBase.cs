using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Commands
{
    /// <summary>
    /// Represents the base class for all cmdlets defined in the SQL server module.
    /// </summary>
    public abstract class SqlServerCommandBase : PSCmdlet
    {
        #region Properties

        /// <summary>
        /// A timeout in seconds for the command to complete.
        /// If no value is provided then the default timeout is 60s.
        /// Specifying a value of 0 indicated no limit.
        /// </summary>
        [Parameter(Mandatory = false)]
        public int CommandTimeout { get; set; } = Constants.DefaultCommandTimeout;

        /// <summary>
        /// The name of the database against which the command will be run.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string DatabaseName { get; set; }

        /// <summary>
        /// A hashtable of connection settings.
        /// </summary>
        [Parameter(Mandatory = true)]
        public Hashtable Connection { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Processes the records of an input object.
        /// </summary>
        protected override void ProcessRecord()
        {
            // The licence is checked before any connection settings are read, so a missing or
            // rejected key stops the command before it reaches the database.
            ValidateLicense();

            // Runs once for each input record, since ProcessRecord is called per pipeline object.
            ProcessCmd();
        }

        /// <summary>
        /// Parses the filters Objects into an array of Filters.
        /// </summary>
        /// <param name="filters">
        /// An array of PSObjects that represents a series of <see cref="FilterDescriptor"/>
        /// </param>
        /// <returns>
        /// An array of <see cref="FilterDescriptor"/>
        /// </returns>
        protected FilterDescriptor[] ParseFilters(IEnumerable<PSObject> filters)
        {
            // A fresh parser is made on each call; filters may be empty, giving an empty array.
            FilterDescriptorParser filterParser = new FilterDescriptorParser();
            return filterParser.ParseFilters(filters).ToArray();
        }

        /// <summary>
        /// This method creates a database settings object from the database connection and database name
        /// provided to the command by its parameters.
        /// </summary>
        /// <param name="alwaysEncrypted">
        /// This indicates whether to create an always encrypted enabled database settings.
        /// </param>
        /// <returns>
        /// A <see cref="DatabaseSettings"/> object.
        /// </returns>
        protected DatabaseSettings CreateDatabaseSettings(bool alwaysEncrypted = false)
        {
            // Settings are read from the Connection hashtable by key; a missing key gives null to
            // the converter.
            var valueConverter = new ValueConverter();
            var serverName = valueConverter.Convert<string>(Connection[Constants.Settings.ServerName]);
            if (string.IsNullOrEmpty(serverName))
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(Constants.Settings.ServerName);
            }

            // A flag counts as set only when its value converts to bool and is true; a missing or
            // unconvertible value becomes false rather than throwing.
            bool integratedSecurity = valueConverter.TryConvert<bool>(Connection[Constants.Settings.UseWindowsAuthentication], out var v1) && v1;
            bool useManagedIdentity = valueConverter.TryConvert<bool>(Connection[Constants.Settings.UseManagedIdentity], out var v2) && v2;
            bool useAzureDefaultCredential = valueConverter.TryConvert<bool>(Connection[Constants.Settings.UseAzureDefaultCredential], out var v3) && v3;
            bool trustServerCertificate = valueConverter.TryConvert<bool>(Connection[Constants.Settings.TrustServerCertificate], out var v4) && v4;

            var userName = valueConverter.Convert<string>(Connection[Constants.Settings.UserName]);
            // A user name is required only when none of Windows authentication, managed identity
            // or Azure default credential is chosen; any one of them lets it stay empty.
            if (!integratedSecurity && !useManagedIdentity && !useAzureDefaultCredential && string.IsNullOrEmpty(userName))
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(Constants.Settings.UserName);
            }

            var password = valueConverter.Convert<string>(Connection[Constants.Settings.Password]);
            // The password follows the same rule as the user name, so both are demanded together
            // for SQL sign-in.
            if (!integratedSecurity && !useManagedIdentity && !useAzureDefaultCredential && string.IsNullOrEmpty(password))
            {
                throw ExceptionFactory.EmptyConfigurationFieldException(Constants.Settings.Password);
            }

            // An absent or null ConnectTimeout falls back to 60 seconds, for example a hashtable
            // without that key gives 60.
            var connectionTimeout = valueConverter.Convert<int?>(Connection[Constants.Settings.ConnectTimeout]) ?? 60;
            var managedIdentityClientID = valueConverter.Convert<string>(Connection[Constants.Settings.ManagedIdentityClientId]);

            // More than one sign-in flag can be true at once; all are passed along as read here.
            var databaseSettings = new DatabaseSettings
            {
                DataSource = serverName,
                InitialCatalog = DatabaseName,
                IntegratedSecurity = integratedSecurity,
                ManagedIdentity = useManagedIdentity,
                AzureDefaultCredential = useAzureDefaultCredential,
                UserId = userName,
                Password = password,
                ConnectionTimeout = connectionTimeout,
                AlwaysEncrypted = alwaysEncrypted,
                ManagedIdentityClientId = managedIdentityClientID,
                TrustServerCertificate = trustServerCertificate
            };

            return databaseSettings;
        }

        /// <summary>
        /// This method validates that the license present in the provided connection is present and
        /// valid for use
        /// </summary>
        protected void ValidateLicense()
        {
            var valueConverter = new ValueConverter();
            // Only a null key throws here; an empty string passes on to the validator.
            var licenseKey = valueConverter.Convert<string>(Connection[Constants.Settings.LicenseKey]) ?? throw ExceptionFactory.EmptyConfigurationFieldException(Constants.Settings.LicenseKey);
            var validator = new EntitlementValidator(licenseKey);

            // The key is checked against this module's identifier, so a key for another module is
            // judged by the validator against this one.
            validator.Validate(Constants.ModuleId);
        }

        /// <summary>
        /// This method unloads the AppDomain given as a parameter by catching all the cannot unload exceptions.
        /// </summary>
        /// <param name="appDomain">
        /// the AppDomain to unload
        /// </param>
        protected static void UnloadAppDomain(AppDomain appDomain)
        {
            // A null domain throws before the unload is tried.
            if (appDomain == null) throw new ArgumentNullException(nameof(appDomain));

            try
            {
                // The catch below only swallows CannotUnloadAppDomainException; any other
                // exception raised by the unload propagates to the caller.
                AppDomain.Unload(appDomain);
            }
            catch (CannotUnloadAppDomainException)
            {
                // If the AppDomain cannot be unloaded, leave it and allow the garbage collection to clean up.
            }
        }

        /// <summary>
        /// This is the entry point for the cmdlet to carry out whatever its meant to do.
        /// This is intentionally made abstract so all children classes take implement this method.
        /// </summary>
        protected abstract void ProcessCmd();

        #endregion
    }
}
