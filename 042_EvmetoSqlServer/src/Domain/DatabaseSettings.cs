/*
 * Holds connection options and turns them into a SQL Server connection string. ConnectionString is
 * rebuilt on every read and picks one authentication mode from the four flags, falling back to
 * user name and password when no flag is set. Clone lets callers change the catalog or encryption
 * setting on a copy without altering the original.
 */
namespace Evmeto.SqlServer.Domain;

using Microsoft.Data.SqlClient;
using Evmeto.IntegrationModule.Common;
using System;


[Serializable]
public sealed class DatabaseSettings
{
    private const int DefaultConnectionTimeout = 30;

    public bool AlwaysEncrypted { get; set; }

    /// <summary>
    /// In seconds; passed to the builder as the connect timeout.
    /// </summary>
    public int ConnectionTimeout { get; set; } = DefaultConnectionTimeout;

    public string DataSource { get; set; }

    public string InitialCatalog { get; set; }

    public bool TrustServerCertificate { get; set; }

    public bool IntegratedSecurity { get; set; }

    public bool ManagedIdentity { get; set; }

    public bool AzureDefaultCredential { get; set; }

    public bool ActiveDirectoryInteractive { get; set; }

    public string Password { get; set; }

    public string UserId { get; set; }

    public string ManagedIdentityClientId { get; set; }

    /// <summary>
    /// Copies each property one by one. Any new property must be added here as well, or clones will
    /// silently drop it.
    /// </summary>
    public DatabaseSettings Clone()
    {
        return new DatabaseSettings
        {
            AlwaysEncrypted = AlwaysEncrypted,
            ConnectionTimeout = ConnectionTimeout,
            DataSource = DataSource,
            InitialCatalog = InitialCatalog,
            IntegratedSecurity = IntegratedSecurity,
            ManagedIdentity = ManagedIdentity,
            AzureDefaultCredential = AzureDefaultCredential,
            ActiveDirectoryInteractive = ActiveDirectoryInteractive,
            Password = Password,
            UserId = UserId,
            ManagedIdentityClientId = ManagedIdentityClientId,
            TrustServerCertificate = TrustServerCertificate
        };
    }

    public string ConnectionString
    {
        get
        {
            var InnerConnStringBuilder = new SqlConnectionStringBuilder
            {
                DataSource = DataSource,
                ConnectTimeout = ConnectionTimeout,
                IntegratedSecurity = IntegratedSecurity
            };

            // Column encryption is only ever turned on here, never set off explicitly, so the
            // builder's default applies when the flag is false.
            if (AlwaysEncrypted)
            {
                InnerConnStringBuilder.ColumnEncryptionSetting = SqlConnectionColumnEncryptionSetting.Enabled;
            }

            InnerConnStringBuilder.TrustServerCertificate = TrustServerCertificate;

            // When InitialCatalog is empty it is left out of the string, and the server uses the
            // login's default database.
            if (!string.IsNullOrEmpty(InitialCatalog))
            {
                InnerConnStringBuilder.InitialCatalog = InitialCatalog;
            }

            // Each true flag counts as 1. With IntegratedSecurity and ManagedIdentity both true
            // the sum is 2 and the read throws, so at most one mode may be on.
            if (Convert.ToInt32(IntegratedSecurity) + Convert.ToInt32(ManagedIdentity) + Convert.ToInt32(AzureDefaultCredential) + Convert.ToInt32(ActiveDirectoryInteractive) >= 2)
            {
                throw ExceptionFactory.MissMatchAuthenticationType();
            }

            // Windows authentication needs no user or password, so the string is returned as soon
            // as the base options are set.
            if (IntegratedSecurity && !ManagedIdentity && !AzureDefaultCredential && !ActiveDirectoryInteractive)
            {
                return InnerConnStringBuilder.ToString();
            }

            if (!IntegratedSecurity && ManagedIdentity && !AzureDefaultCredential && !ActiveDirectoryInteractive)
            {
                InnerConnStringBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryManagedIdentity;
                // In this mode User ID carries the managed identity client id, and it is set only
                // when one is given.
                if (!string.IsNullOrEmpty(ManagedIdentityClientId))
                {
                    InnerConnStringBuilder.UserID = ManagedIdentityClientId;
                }
            }
            else if (!IntegratedSecurity && !ManagedIdentity && AzureDefaultCredential && !ActiveDirectoryInteractive)
            {
                InnerConnStringBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryDefault;
                if (!string.IsNullOrEmpty(ManagedIdentityClientId))
                {
                    InnerConnStringBuilder.UserID = ManagedIdentityClientId;
                }
            }
            else if (!IntegratedSecurity && !ManagedIdentity && !AzureDefaultCredential && ActiveDirectoryInteractive)
            {
                InnerConnStringBuilder.Authentication = SqlAuthenticationMethod.ActiveDirectoryInteractive;
            }
            else
            {
                // With no mode flag set, the string uses SQL login credentials, even when they are
                // null or empty.
                InnerConnStringBuilder.UserID = UserId;
                InnerConnStringBuilder.Password = Password;
            }

            return InnerConnStringBuilder.ToString();
        }
    }
}
