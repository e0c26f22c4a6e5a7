/*
 * Handles assembly-load failures for a fixed set of library names by loading the matching DLL from
 * the directory of the executing assembly. OnAssemblyResolve has the AssemblyResolve handler
 * signature. It parses the requested name and checks each known name in turn through TryLoad. It
 * returns the first match, or null so other handlers or the normal load failure take over. Only
 * the simple name is compared, so a request for any version of a listed library gets the single
 * file that sits beside this assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    internal static class AssemblyResolver
    {
        private const string SystemRuntimeCompilerServicesUnsafe = "System.Runtime.CompilerServices.Unsafe";

        private const string SystemThreadingTasksExtensions = "System.Threading.Tasks.Extensions";
        private const string MicrosoftBclAsyncInterfaces = "Microsoft.Bcl.AsyncInterfaces";
        private const string SystemTextJson = "System.Text.Json";
        private const string SystemMemory = "System.Memory";
        private const string SystemBuffers = "System.Buffers";
        private const string SystemNumericsVectors = "System.Numerics.Vectors";

        /// <summary>
        /// Example: a request for System.Memory with any version and public key parses to the
        /// simple name System.Memory. It misses the first four checks and loads System.Memory.dll
        /// from AssemblyDirectory.
        /// </summary>
        public static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var requestedAssembly = new AssemblyName(args.Name);
            var assemblyDirectory = AssemblyDirectory;

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemRuntimeCompilerServicesUnsafe, out var assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemThreadingTasksExtensions, out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, MicrosoftBclAsyncInterfaces, out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemTextJson, out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemMemory, out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemBuffers, out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemNumericsVectors, out assembly))
            {
                return assembly;
            }

            return null;
        }

        private static bool TryLoad(AssemblyName requestedAssembly, string assemblyDirectory, string assemblyName,
            out Assembly assembly)
        {
            // The match is case-insensitive and uses the simple name only. If the file is absent,
            // LoadFrom throws and the exception leaves the resolve handler.
            if (requestedAssembly.Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
            {
                var assemblyPath = Path.Combine(assemblyDirectory, assemblyName + ".dll");
                assembly = Assembly.LoadFrom(assemblyPath);
                return true;
            }

            assembly = null;
            return false;
        }

        /// <summary>
        /// Uses the Location of this assembly, not the process working directory, so the listed
        /// DLLs are looked up next to it.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().Location;
                return Path.GetDirectoryName(codeBase);

            }
        }
    }
}
