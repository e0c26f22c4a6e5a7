using System;
using System.IO;
using System.Reflection;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    public static class CommandProcessorFactory
    {

        #region Public Methods
  
        /// <summary>
        /// Each call creates a new domain with a unique name. The caller must unload
        /// processor.AppDomain.
        /// </summary>
        public static T CreateCommandProcessor<T>() where T : CommandProcessorBase
        {
            var appDir = GetAppDir();
        
            AppDomainSetup setup = new AppDomainSetup
            {
                ApplicationBase = appDir,
                ConfigurationFile = Path.Combine(appDir, "Evmeto.Azure.Infrastructure.dll.config")
            };

            //since using powershell, it exposes a very flawed entry point which is affected by the powershell settings that is passed to caller domain's configuration files 
            //to bypass these problems, the custom appdomain will point to the application's configuration file instead.
            var appDomain = AppDomain.CreateDomain($"Evmeto.Azure.Infrastructure.CommandProcessor - {Guid.NewGuid()}", AppDomain.CurrentDomain.Evidence, setup);


            // The type must live in an assembly that can be resolved from appDir, since that
            // directory is the new domain's ApplicationBase.
            var commandProcessor = (T)appDomain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName,
                (typeof(T).FullName));
            commandProcessor.AppDomain = appDomain;

            return commandProcessor;
        }
        #endregion

        #region Private Methods

        private static string GetAppDir()
        {
            string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (appDir != null)
            {
                return appDir;
            }

            // Assembly.Location has no directory, for example when the assembly was loaded from
            // bytes.
            throw new ApplicationException("Error retrieving assembly directory.");
        }
        #endregion
    }
}
