/*
 * Shared base for the portal cmdlets: it turns the Connection hashtable into portal settings,
 * checks a license key, and runs the derived cmdlet's work against a DomainMapper created in a new
 * AppDomain. For each record, ProcessRecord validates the license, builds the settings, creates a
 * domain rooted at this assembly's folder, creates the mapper inside it, calls ProcessRecordCore
 * and unloads the domain. The connection helpers convert hashtable values with Convert.ChangeType
 * and turn conversion errors into InvalidOperationException. ResolveSortOrder maps a property name
 * to its JSON name.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.Management.Common.Licensing.Validator;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Commands
{
    /// <summary>
    /// Base <see cref="PSCmdlet"/> for AutomationPortal cmdlets.
    /// </summary>
    public abstract class AutomationPortalCommandBase : PSCmdlet
    {
        /// <summary>
        /// ValidateLicense checks the license against this identifier.
        /// </summary>
        public const string ModuleId = "1C4CC015-9644-4E65-A0C7-C3DC5D62DA5D";
        public const int DefaultLimit = 500;
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNullOrEmpty]
        public Hashtable Connection { get; set; }

        /// <summary>
        /// The comparison ignores case, so "default" also counts as the Default set.
        /// </summary>
        protected bool IsDefaultParameterSet => IsParameterSet("Default");

        /// <summary>
        /// Gets the value of the specified connection property.
        /// </summary>
        /// <exception cref="InvalidOperationException">The connection property has an invalid value.</exception>
        protected T GetConnectionProperty<T>(string name)
        {
            // A missing or null property gives default(T): null for strings and nullable types,
            // false for bool. That is why callers add "?? false" to bool? lookups.
            return TryGetConnectionProperty(name, typeof(T), out object result) ? (T)result : default(T);
        }

        protected bool TryGetConnectionProperty(string name, Type conversionType, out object result)
        {
            try
            {
                if (Connection.TryGetValue(name, out object value) && value != null)
                {
                    // Convert.ChangeType cannot target Nullable<T>, so bool? becomes bool here.
                    // The boxed bool still casts to bool? in GetConnectionProperty.
                    conversionType = Nullable.GetUnderlyingType(conversionType) ?? conversionType;
                    // For example, the string "true" with a bool target gives true. "yes" throws
                    // FormatException, which the catch below reports under the property's name.
                    result = Convert.ChangeType(value, conversionType);
                    return true;
                }

                result = null;
                return false;
            }
            catch (Exception e)
            {
                // Every exception from the lookup or the conversion is replaced by one that names
                // the property and carries the original message.
                throw new InvalidOperationException($"The connection property '{name}' is invalid. {e.Message}");
            }
        }

        /// <summary>
        /// Gets the value of the specified required connection property.
        /// </summary>
        /// <exception cref="InvalidOperationException">The connection property is not defined or has an invalid value.</exception>
        protected T GetRequiredConnectionProperty<T>(string name)
        {
            var value = GetConnectionProperty<T>(name);
            ValidateRequiredConnectionProperty(name, value);
            return value;
        }

        /// <summary>
        /// Only string values are checked (null, empty or whitespace fail). For any other T the
        /// value passes through unchecked.
        /// </summary>
        protected static void ValidateRequiredConnectionProperty<T>(string name, T value)
        {
            if (typeof(T) == typeof(string))
            {
                if (string.IsNullOrWhiteSpace(value?.ToString()))
                {
                    throw new InvalidOperationException($"The connection property '{name}' is mandatory.");
                }
            }
        }

        protected bool IsParameterSet(string name)
        {
            return ParameterSetName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        protected override void ProcessRecord()
        {
            // The license is checked first, so a blank LicenseKey stops the cmdlet before settings
            // are read. Settings are built before the AppDomain, so a bad connection throws before
            // there is a domain to unload.
            ValidateLicense();

            var settings = GetSettings();

            var appDomain = CreateAppDomain();

            try
            {
                var domainMapper = appDomain.CreateInstanceAndUnwrap<DomainMapper>(settings);
                // All of the derived cmdlet's calls go to the mapper instance created in the new
                // domain.
                ProcessRecordCore(domainMapper);
            }
            finally
            {
                // Runs even when ProcessRecordCore throws. An unload error is turned into a
                // warning through the callback.
                appDomain.Unload(e => WriteWarning($"Could not unload AppDomain: {e}"));
            }
        }

        /// <summary>
        /// Called once per input record, each time with a mapper in a domain created for that
        /// record.
        /// </summary>
        protected abstract void ProcessRecordCore(DomainMapper mapper);

        protected string ResolveSortOrder<T>(string value)
        {
            return ResolveSortOrder(typeof(T), value);
        }

        protected string ResolveSortOrder(Type sourceType, string value)
        {
            // Only public instance properties marked with DiscoveryPropertyAttribute are
            // candidates. The first one for which DoesNotEqual returns false against value, under
            // ordinal comparison, is taken.
            var property = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.GetCustomAttribute<DiscoveryPropertyAttribute>() != null)
                .FirstOrDefault(x => !x.Name.DoesNotEqual(value, StringComparison.Ordinal));

            var jsonProperty = property?.GetCustomAttribute<JsonPropertyAttribute>();
            // With no matching property, or no JsonPropertyAttribute on it, the caller's value is
            // returned unchanged.
            return jsonProperty != null ? jsonProperty.PropertyName : value;
        }

        protected void ValidateLicense()
        {
            new EntitlementValidator(GetRequiredConnectionProperty<string>("LicenseKey"))
            .Validate(ModuleId);
        }

        static AppDomain CreateAppDomain()
        {
            // The domain's base directory and config file come from this assembly's folder, so
            // types and settings resolve from there.
            var path = GetLocation();
            var setup = new AppDomainSetup
            {
                ApplicationBase = path,
                ConfigurationFile = Path.Combine(path, @"Evmeto.AutomationPortal.dll.config")
            };
            // Each domain gets a new GUID as its name and no evidence.
            return AppDomain.CreateDomain(Guid.NewGuid().ToString("D"), null, setup);
        }

        static string GetLocation()
        {
            string result = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (result == null)
            {
                throw new InvalidOperationException("Could not load assembly location.");
            }

            return result;
        }

        AutomationPortalSettings GetSettings()
        {
            var tenantId = GetConnectionProperty<string>("TenantId");
            var clientId = GetConnectionProperty<string>("ClientId");
            var username = GetConnectionProperty<string>("DomainUsername");
            // A missing UseDefaultCredentials counts as false.
            var useDefaultCredentials = GetConnectionProperty<bool?>("UseDefaultCredentials") ?? false;
            var proxyServerUrl = GetConnectionProperty<string>("ProxyServerUrl");

            var settings = new AutomationPortalSettings
            {
                PortalUrl = GetRequiredConnectionProperty<string>("PortalUrl"),
                DisableServerCertificateValidation = GetConnectionProperty<bool>("DisableServerCertificateValidation"),
            };

            // Entra ID wins whenever TenantId or ClientId is non-blank, even if DomainUsername is
            // set; then all three values are required. For example, ClientId alone throws "The
            // connection property 'TenantId' is mandatory." Next comes a username with a required
            // DomainPassword, then default credentials, otherwise an error.
            if (!string.IsNullOrWhiteSpace(tenantId) || !string.IsNullOrWhiteSpace(clientId))
            {
                settings.TenantId = GetRequiredConnectionProperty<string>("TenantId");
                settings.ClientId = GetRequiredConnectionProperty<string>("ClientId");
                settings.ClientSecret = GetRequiredConnectionProperty<string>("ClientSecret");
            }
            else if (!string.IsNullOrWhiteSpace(username))
            {
                settings.Username = username;
                settings.Password = GetRequiredConnectionProperty<string>("DomainPassword");
            }
            else if (useDefaultCredentials)
            {
                settings.UseDefaultCredentials = true;
            }
            else
            {
                throw new InvalidOperationException("One authentication method must be configured: Entra ID, Windows authentication with specific credentials or Windows authentication with default credentials.");
            }

            // Proxy optional
            if (string.IsNullOrWhiteSpace(proxyServerUrl))
            {
                // With no ProxyServerUrl, every other proxy property is ignored.
                return settings;
            }

            settings.ProxyServerUrl = proxyServerUrl;
            settings.ProxyServerUsername = GetConnectionProperty<string>("ProxyServerUsername");
            settings.ProxyServerPassword = GetConnectionProperty<string>("ProxyServerPassword");
            // Proxy username and password are optional and unchecked; both proxy flags default to
            // false when missing.
            settings.ProxyUseDefaultCredentials = GetConnectionProperty<bool?>("ProxyUseDefaultCredentials") ?? false;
            settings.ProxyServerBypassLocal = GetConnectionProperty<bool?>("ProxyServerBypassLocal") ?? false;
            settings.ProxyBypassList = GetConnectionProperty<string>("ProxyBypassList");

            return settings;
        }
    }
}
