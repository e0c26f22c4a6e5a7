/*
 * Holds the connection options shared by the SQL Server activities, with Authentication as the
 * single text field from which IntegratedSecurity and AzureDefaultCredentials are derived;
 * Validate checks the fields a connection needs.
 */
using System.ComponentModel;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.SqlServer.Domain;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    [ActivityData("SQL Server Options")]
    public class ActivityOptions
    {
        public const int DefaultConnectTimeout = 15;

        /// <summary>
        /// Strings start empty so Validate's empty checks catch unset values; setting
        /// IntegratedSecurity to true sets Authentication to Windows Authentication.
        /// </summary>
        public ActivityOptions()
        {
            DataSource = string.Empty;
            InitialCatalog = string.Empty;
            UserId = string.Empty;
            Password = string.Empty;
            ConnectTimeout = DefaultConnectTimeout;
            IntegratedSecurity = true;
        }

        [ActivityInput("Authentication Scheme", Options = "Windows Authentication,SQL Server Authentication,Azure Default Credentials", Default = "Windows Authentication")]
        public string Authentication { get; set; }

        [ActivityInput("Server Name"), ActivityOutput("Server Name", "The name or network address of the SQL Server instance.")]
        public string DataSource { get; set; }

        [ActivityInput("Database Name")]
        public string InitialCatalog { get; set; }

        /// <summary>
        /// True only for the exact text Windows Authentication; the setter maps false to SQL Server
        /// Authentication, never to Azure Default Credentials.
        /// </summary>
        public bool IntegratedSecurity
        {
            get { return "Windows Authentication" == Authentication; }
            set { Authentication = value ? "Windows Authentication" : "SQL Server Authentication"; }
        }

        public bool AzureDefaultCredentials
        {
            get { return "Azure Default Credentials" == Authentication; }
        }

        [ActivityInput("User Name")]
        public string UserId { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// Read only when Azure Default Credentials is selected, to choose a managed identity.
        /// </summary>
        [ActivityInput("Managed Identity Client Id")]
        public string ManagedIdentityClientId { get; set; }

        [ActivityInput("Connect Timeout", Default = DefaultConnectTimeout)]
        public int ConnectTimeout { get; set; }

        /// <summary>
        /// Affects only designer connections; runtime connections still follow the Authentication
        /// scheme.
        /// </summary>
        [ActivityInput("Entra ID Sign-on (Designer only)", Default = false)]
        public bool UseAzureInteractiveInDesigner { get; set; }

        [ActivityInput("Enable Column Encryption", Default = false)]
        public bool ColumnEncryptionEnabled { get; set; }

        [ActivityInput("Trust Server Certificate", Default = false)]
        public bool TrustServerCertificate { get; set; }

        public void Validate()
        {
            if (string.IsNullOrEmpty(DataSource))
                throw ExceptionFactory.MissingRequiredPropertyException("Server Name");
            // User Name is required for SQL Server Authentication and for any Authentication text
            // other than the Windows and Azure options; Password may stay empty.
            if (!IntegratedSecurity && !AzureDefaultCredentials && string.IsNullOrEmpty(UserId))
                throw ExceptionFactory.MissingRequiredPropertyException("User Name");
        }
    }
}
