/*
 * Base class for the SQL Server activities: it builds connection strings from the shared options,
 * creates a database gateway and hands a design or execute context to the subclass. At design
 * time, Design and Redesign pick a database name from the redesign request or the configured
 * catalog. They call the subclass Redesign only when a name is known, and any error goes to a
 * message box. At run time, Execute checks the license, resolves the database name and builds a
 * logging gateway with the command timeout, then calls Validate before Execute. A static
 * constructor hooks assembly resolution to the pack folder and adds TLS 1.2 before any activity
 * member runs.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.SqlServer.Data;
using Evmeto.IntegrationPack.SqlServer.Domain;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Management;

namespace Evmeto.IntegrationPack.SqlServer.Activities
{
    public abstract class DatabaseActivity : IActivityWithRedesign
    {
        const string ProductKeyX86 = "5230AB1B-C37A-48F5-A529-D91DE7990D1F";
        const string ProductKeyX64 = "25E0BB03-9396-4478-9DFC-777B28EA7301";

        /// <summary>
        /// ProductKey selects the x64 key; on every Execute it is passed with BuildDate to
        /// LicenseValidator.Validate.
        /// </summary>
        const string ProductKey = ProductKeyX64;
        private static readonly DateTime BuildDate = new DateTime(2026, 4, 20);

        /// <summary>
        /// Folder of the loaded pack assembly, where ResolvePackAssembly looks for dependencies.
        /// </summary>
        private static readonly string PackDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

        static DatabaseActivity()
        {
            AppDomain.CurrentDomain.AssemblyResolve += ResolvePackAssembly;
            // The OR adds TLS 1.2 to the protocols already enabled instead of replacing them.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        private static Assembly ResolvePackAssembly(object sender, ResolveEventArgs args)
        {
            var requestedName = new AssemblyName(args.Name).Name;
            var assemblyPath = Path.Combine(PackDirectory, requestedName + ".dll");

            // Returning null leaves the request unresolved by this handler, so other handlers or
            // the normal load failure take over.
            if (!File.Exists(assemblyPath))
                return null;

            return Assembly.LoadFrom(assemblyPath);
        }
        protected DatabaseActivity()
        {
            CommandTimeout = Defaults.CommandTimeout;
        }

        [ActivityConfiguration, ActivityOutput]
        public Evmeto.IntegrationPack.SqlServer.Data.ActivityOptions Configuration { get; set; }

        [ActivityInput("Command Timeout", Optional = true, Default = Defaults.CommandTimeout)]
        public int CommandTimeout { get; set; }

        [ActivityOutput("Database Name", "The name of the SQL Server database.")]
        public string DatabaseName { get; set; }

        public void Design(IActivityDesigner designer)
        {
            // Reuses Redesign with NullRedesignRequest.Instance, so first-time design and redesign
            // follow one path.
            Redesign(designer, NullRedesignRequest.Instance);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // Runs first, so a missing server or user name is reported before any connection
                // is attempted.
                Configuration.Validate();

                // A database name chosen in the designer takes precedence; if it is missing or
                // empty, the configured catalog is used.
                string initialCatalog = request.RedesignInputs.TryGetValue("Database Name", out var requestName)
                    ? requestName.AsString()
                    : null;
                if (string.IsNullOrEmpty(initialCatalog))
                    initialCatalog = Configuration.InitialCatalog;

                var databaseGateway = CreateDatabaseGateway(initialCatalog);
                var context = new DesignContext(designer, request, databaseGateway)
                {
                    AlwaysEncrypted = Configuration.ColumnEncryptionEnabled,
                };

                // Writes the resolved name back, so the input shows the database actually in use.
                context.SetInputValue("Database Name", initialCatalog);

                // The browser is offered only when the options fix no catalog.
                if (string.IsNullOrEmpty(Configuration.InitialCatalog))
                    context.AddDatabaseBrowser();

                // With no database yet, subclasses add no inputs; they get their chance once a
                // name is chosen.
                if (!string.IsNullOrEmpty(initialCatalog))
                    Redesign(context);
            }
            catch (Exception ex)
            {
                // Design-time failures, including validation errors, are shown to the user instead
                // of propagating to the designer.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            // The runtime input wins, and an empty value falls back to the configured catalog; if
            // both are empty, the activity fails before connecting.
            DatabaseName = request.Inputs["Database Name"].AsString();

            if (string.IsNullOrEmpty(DatabaseName))
                DatabaseName = Configuration.InitialCatalog;

            if (string.IsNullOrEmpty(DatabaseName))
                throw ExceptionFactory.MissingRequiredPropertyException("Database Name");

            var logger = CreateLogger(response);
            var databaseGateway = CreateDatabaseGateway(DatabaseName, logger);
            var context = new ExecuteContext(request, response, databaseGateway);
            // Subclass Validate runs before Execute, so a missing required input fails before any
            // query or procedure runs.
            Validate(context);
            Execute(context);
        }

        private protected abstract void Execute(ExecuteContext context);

        /// <summary>
        /// The default adds nothing; overrides add inputs once a database is known.
        /// </summary>
        protected virtual void Redesign(DesignContext context)
        {
        }

        private protected virtual void Validate(ExecuteContext context)
        {
        }
        protected IActivityLogger CreateLogger(IActivityResponse response)
        {
            return new ActivityLogger("SQL Server", response);
        }
        /// <summary>
        /// Runtime gateway: execute connection string, the caller's logger and this activity's
        /// CommandTimeout.
        /// </summary>
        private protected IDatabaseGateway CreateDatabaseGateway(string databaseName, IActivityLogger logger)
        {
            return new DatabaseGateway(GetExecuteConnectionString(databaseName), logger)
            {
                CommandTimeout = CommandTimeout
            };
        }

        /// <summary>
        /// Designer gateway: design connection string and NullLogger, with no command timeout set
        /// here.
        /// </summary>
        private protected IDatabaseGateway CreateDatabaseGateway(string databaseName)
        {
            return new DatabaseGateway(GetDesignConnectionString(databaseName), NullLogger.Instance);
        }

        private static void ValidateLicense()
        {
            var licenseValidator = new LicenseValidator();
            licenseValidator.Validate(ProductKey, BuildDate);
        }

        private SqlConnectionStringBuilder BuildConnectionStringBase(string databaseName)
        {
            // Every connection demands encryption; TrustServerCertificate decides whether the
            // server certificate must chain to a trusted root.
            var connectionString = new SqlConnectionStringBuilder
            {
                DataSource = Configuration.DataSource,
                ConnectTimeout = Configuration.ConnectTimeout,
                IntegratedSecurity = Configuration.IntegratedSecurity,
                Encrypt = SqlConnectionEncryptOption.Mandatory,
                TrustServerCertificate = Configuration.TrustServerCertificate
            };
            if (Configuration.ColumnEncryptionEnabled)
            {
                connectionString.ColumnEncryptionSetting = SqlConnectionColumnEncryptionSetting.Enabled;
            }
            // An empty name leaves InitialCatalog unset, so the login's default database applies.
            if (!string.IsNullOrEmpty(databaseName))
            {
                connectionString.InitialCatalog = databaseName;
            }
            return connectionString;
        }

        private string GetExecuteConnectionString(string databaseName)
        {
            var connectionString = BuildConnectionStringBase(databaseName);
            // Both flags compare the same Authentication text, so at most one is true; Windows
            // authentication needs nothing beyond the base builder.
            if (Configuration.IntegratedSecurity && !Configuration.AzureDefaultCredentials)
                return connectionString.ToString();

            // IntegratedSecurity is already false from the base builder; a managed identity client
            // id, if given, goes in UserID to pick that identity.
            if (!Configuration.IntegratedSecurity && Configuration.AzureDefaultCredentials)
            {
                connectionString.Authentication = SqlAuthenticationMethod.ActiveDirectoryDefault;
                if (!string.IsNullOrEmpty(Configuration.ManagedIdentityClientId))
                    connectionString.UserID = Configuration.ManagedIdentityClientId;
            }
            else
            {
                // Any other Authentication value falls to SQL Server login with user name and
                // password.
                connectionString.UserID = Configuration.UserId;
                connectionString.Password = Configuration.Password;
            }

            return connectionString.ToString();
        }

        private string GetDesignConnectionString(string databaseName)
        {
            // Interactive Entra ID sign-on applies only to designer connections; it turns off
            // integrated security and ignores the configured credentials.
            if (Configuration.UseAzureInteractiveInDesigner)
            {
                var connectionString = BuildConnectionStringBase(databaseName);
                connectionString.IntegratedSecurity = false;
                connectionString.Authentication = SqlAuthenticationMethod.ActiveDirectoryInteractive;
                return connectionString.ToString();
            }

            // Otherwise the designer connects exactly as Execute would.
            return GetExecuteConnectionString(databaseName);
        }
    }
}
