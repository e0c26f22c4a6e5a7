/*
 * Creates the isolated AppDomain that each command processor runs in. The domain is rooted at this
 * assembly's folder and reads its settings from the assembly's .dll.config in that folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    internal static class AppDomainFactory
    {
        public static System.AppDomain CreateAppDomain()
        {
            string appDir = GetAppDir();
            var setup = new AppDomainSetup
            {
                ApplicationBase = appDir,
                ConfigurationFile = Path.Combine(
                    appDir,
                    $"{typeof(AppDomainFactory).Assembly.GetName().Name}.dll.config")
            };
            // A new Guid in the name keeps each domain's name unique; the current domain's
            // evidence is reused.
            return System.AppDomain.CreateDomain($"{typeof(AppDomainFactory).Assembly.GetName().Name}.CommandProcessor - {Guid.NewGuid()}", AppDomain.CurrentDomain.Evidence, setup);
        }

        private static string GetAppDir()
        {
            var curAssembly = Assembly.GetExecutingAssembly();
            var assemblyLocation = Path.GetDirectoryName(curAssembly.Location);
            // GetDirectoryName returns null for a root or null path, and that case becomes an
            // ApplicationException.
            if (assemblyLocation != null)
            {
                return assemblyLocation;
            }
            throw new ApplicationException("Error retrieving assembly directory.");
        }
    }
}
