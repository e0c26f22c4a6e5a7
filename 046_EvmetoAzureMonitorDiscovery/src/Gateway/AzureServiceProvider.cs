/*
 * Supplies Azure resource type names to designers. It fetches them through a command processor and
 * caches them per subscription ID in a static dictionary, which every provider instance shares for
 * the life of the process. During a fetch, an AssemblyResolve handler loads the monitor and
 * integration assemblies, requested by name, from this assembly's folder. Afterwards the handler
 * is detached, the processor is disposed and its app domain is unloaded, whether or not the fetch
 * succeeds.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Common;
using Evmeto.Azure.Monitor.Discovery.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.CustomAppDomain;
using Evmeto.Azure.Monitor.Command;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class AzureServiceProvider : IAzureServiceProvider
    {
        private readonly AzureServiceConfig _serviceConfig;
        
        public AzureServiceProvider(AzureServiceConfig serviceConfig)
        {
            _serviceConfig = serviceConfig ?? throw ExceptionFactory.AzureServiceInitializationEx();
        }

        public IEnumerable<string> GetResourceTypes()
        {
            // ConcurrentDictionary.GetOrAdd may run the factory more than once when threads race
            // on a new subscription, but only one list is stored; nothing here removes entries.
            return ResourceTypesCache.GetOrAdd(_serviceConfig.SubscriptionId, _ => FetchResourceTypes());
        }

        private static readonly ConcurrentDictionary<string, List<string>> ResourceTypesCache = new ConcurrentDictionary<string, List<string>>();

        private List<string> FetchResourceTypes()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.AssemblyResolve;

            GetResourceTypesCmdProcessor cmdProcessor = null;

            try
            {
                cmdProcessor = CommandProcessorFactory.CreateCommandProcessor<GetResourceTypesCmdProcessor>().WithServiceConfig(_serviceConfig);

                return cmdProcessor.ProcessCmd();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.AssemblyResolve;
                cmdProcessor?.Dispose();
                // cmdProcessor stays null if creating it throws, so the null-conditional checks
                // skip cleanup that has nothing to act on.
                if (cmdProcessor?.AppDomain != null)
                {
                    AzureCmdBase.UnloadAppDomain(cmdProcessor.AppDomain);
                }
            }
        }
    }
    public static class AssemblyResolver
    {
        public static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name);
                
            if (TryLoad("Evmeto.Azure.Monitor", assemblyName, out var loaded))
            {
                return loaded;
            }

            if (TryLoad("Evmeto.Azure.Infrastructure.Integration", assemblyName, out var integrationModule))
            {
                return integrationModule;
            }

            return null;
        }

        private static bool TryLoad(string assemblyName, AssemblyName requestedAssembly, out Assembly loadedAssembly)
        {
            // Only the simple name is compared, ignoring case, version and culture; a request
            // whose simple name is "evmeto.azure.monitor" still matches and loads
            // Evmeto.Azure.Monitor.dll from AssemblyDirectory.
            if (requestedAssembly.Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
            {
                var assemblyPath = Path.Combine(AssemblyDirectory, assemblyName + ".dll");
                loadedAssembly = Assembly.LoadFrom(assemblyPath);
                return true;
            }

            loadedAssembly = null;
            return false;
        }

        private static string AssemblyDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new ApplicationException($"Error retrieving assembly directory.");
    }
}
