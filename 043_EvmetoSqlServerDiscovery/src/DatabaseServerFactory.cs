/*
 * Builds database-server objects from a string property bag and helps the runtime find the
 * Evmeto.SqlServer and Microsoft.Data.SqlClient assemblies. Creating a factory hooks an
 * assembly-resolve handler into the current AppDomain, and Dispose unhooks it, so the handler
 * works only while a factory is alive. CreateDatabaseServer turns the properties into
 * DatabaseSettings, choosing exactly one authentication mode, and hands them to the
 * DatabaseSettings overload. A second AppDomain, rooted at this assembly's directory, is created
 * lazily the first time its Value is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public partial class DatabaseServerFactory : IDisposable
    {
        /// <summary>
        /// Guards Dispose so that the handler is removed only once per instance.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// These are the simple assembly names the resolve handler answers for. Each one is loaded
        /// from a .dll of the same name beside this assembly.
        /// </summary>
        private const string EvmetoSqlServer = "Evmeto.SqlServer";
        private const string MicrosoftDataSqlClient = "Microsoft.Data.SqlClient";

        /// <summary>
        /// Lazy&lt;T&gt; waits until Value is first read. With its default thread-safety mode it
        /// creates the domain once for the whole process, and every factory instance shares it.
        /// </summary>
        private static readonly Lazy<AppDomain> AppDomain = new Lazy<AppDomain>(CreateAppDomain);

        private static AppDomain CreateAppDomain()
        {
            // The new domain probes for assemblies in this assembly's folder and reads
            // Evmeto.SqlServer.dll.config from there, so that file must sit beside the dll.
            var directoryPath = AssemblyDirectory;
            var setup = new AppDomainSetup
            {
                ApplicationBase = directoryPath,
                ConfigurationFile = Path.Combine(directoryPath, "Evmeto.SqlServer.dll.config")
            };

            // A fresh GUID keeps the friendly name unique, and the current domain's evidence is
            // reused for the new one.
            return System.AppDomain.CreateDomain($"Evmeto.SqlServer.Domain.DatabaseServer - {Guid.NewGuid()}", System.AppDomain.CurrentDomain.Evidence, setup);
        }

        public DatabaseServerFactory()
        {
            // The handler is static, so each instance adds one more subscription of the same
            // method and each matching Dispose removes one. A factory that is never disposed
            // leaves its subscription in place.
            System.AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                System.AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                _disposed = true;
            }
            // This runs on every Dispose call, including repeated ones.
            GC.SuppressFinalize(this);
        }


        public IDatabaseServer CreateDatabaseServer(IDictionary<string, string> properties)
        {
            return this.CreateDatabaseServer(GetDatabaseSettings(properties));
        }

        /// <summary>
        /// Checks the property bag and maps it to connection settings. ServerName is required.
        /// TrustServerCertificate and both auth flags count as true only when they parse as
        /// booleans and are true, so "yes" or "1" read as false. Example: UseWindowsAuthentication
        /// "True" with UseMicrosoftEntra absent gives IntegratedSecurity. With both flags absent it
        /// falls back to SQL login.
        /// </summary>
        private static DatabaseSettings GetDatabaseSettings(IDictionary<string, string> properties)
        {
            var settings = new DatabaseSettings
            {
                DataSource = properties.TryGetValue(ConnectionProperties.ServerName, out var serverName)
                    ? serverName
                    : throw ExceptionFactory.EmptyConnectionFieldException(ConnectionProperties.ServerName)
            };

            if (properties.TryGetValue(ConnectionProperties.TrustServerCertificate, out var trust))
            {
                settings.TrustServerCertificate = bool.TryParse(trust, out var parsed) && parsed;
            }

            var hasIntegratedAuth = false;
            var hasEntra = false;

            if (properties.TryGetValue(ConnectionProperties.UseWindowsAuthentication, out var useWindowsAuth))
            {
                hasIntegratedAuth = bool.TryParse(useWindowsAuth, out var parsed) && parsed;
            }

            if (properties.TryGetValue(ConnectionProperties.UseMicrosoftEntra, out var useMicrosoftEntra))
            {
                hasEntra = bool.TryParse(useMicrosoftEntra, out var parsed) && parsed;
            }

            // Each flag converts to 0 or 1, so the sum reaches 2 only when both are true.
            if (Convert.ToInt32(hasIntegratedAuth) + Convert.ToInt32(hasEntra) >= 2)
            {
                throw ExceptionFactory.MissMatchAuthenticationType();
            }

            if (hasIntegratedAuth && !hasEntra)
            {
                settings.IntegratedSecurity = hasIntegratedAuth;
            }
            else if (!hasIntegratedAuth && hasEntra != false)
            {
                settings.ActiveDirectoryInteractive = hasEntra;
            }
            else
            {
                // Reached when neither flag is true. A missing user name or password throws here,
                // but the keys are only checked for presence, so an empty string is accepted.
                settings.UserId = properties.TryGetValue(ConnectionProperties.UserName, out var userName)
                    ? userName
                    : throw ExceptionFactory.EmptyConnectionFieldException(ConnectionProperties.UserName);

                settings.Password = properties.TryGetValue(ConnectionProperties.Password, out var password)
                    ? password
                    : throw ExceptionFactory.EmptyConnectionFieldException(ConnectionProperties.Password);
            }

            return settings;
        }

        /// <summary>
        /// Answers only requests for the two named assemblies. It matches the simple name ignoring
        /// case and does not check version, culture or public key. Returning null lets the runtime
        /// go on with its normal failure.
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var requestedAssembly = new AssemblyName(args.Name);

            if (TryLoad(EvmetoSqlServer, requestedAssembly, out var loadedAssembly))
                return loadedAssembly;

            if (TryLoad(MicrosoftDataSqlClient, requestedAssembly, out var sqlClientAssembly))
                return sqlClientAssembly;

            return null;
        }

        private static bool TryLoad(string assemblyName, AssemblyName requestedAssembly, out Assembly loadedAssembly)
        {
            if (requestedAssembly.Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
            {
                var assemblyPath = Path.Combine(AssemblyDirectory, $"{assemblyName}.dll");

                // LoadFrom throws if the file is missing or invalid, and that exception leaves the
                // resolve handler.
                loadedAssembly = Assembly.LoadFrom(assemblyPath);
                return true;
            }

            loadedAssembly = null;
            return false;
        }

        private static string AssemblyDirectory
        {
            get
            {
                var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // GetDirectoryName returns null for a root path, which is turned into an
                // ApplicationException below.
                if (dir != null) return dir;

                throw new ApplicationException("Error retrieving assembly directory.");
            }
        }
    }
}
