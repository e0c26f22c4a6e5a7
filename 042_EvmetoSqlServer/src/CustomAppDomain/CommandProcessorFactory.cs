namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Each processor comes from a new AppDomain, based in the module's folder and reading the
    /// module's own configuration file rather than the PowerShell host's; the caller unloads it.
    /// </summary>
    public static class CommandProcessorFactory
    {
        public static T CreateCommandProcessor<T>() where T : CommandProcessorBase
        {
            var appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                ?? throw new ApplicationException("Error retrieving assembly directory.");
            var setup = new AppDomainSetup
            {
                ApplicationBase = appDir,
                ConfigurationFile = Path.Combine(appDir, "Evmeto.SqlServer.dll.config")
            };
            var appDomain = AppDomain.CreateDomain($"Evmeto.SqlServer.CommandProcessor - {Guid.NewGuid()}", AppDomain.CurrentDomain.Evidence, setup);
            var commandProcessor = (T)appDomain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
            commandProcessor.AppDomain = appDomain;
            return commandProcessor;
        }
    }
}
