/*
 * Supplies an AssemblyResolve handler for a fixed set of seven dependency assemblies. It loads
 * each one from the folder that holds this library. OnAssemblyResolve checks the requested simple
 * name against each constant through TryLoad. The first match loads "<name>.dll" from that folder,
 * and any other name gets null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    internal static class AssemblyResolver
    {
        // The following assemblies are loaded into the integration metadata Assembly Domain when the integration is
        // imported.  This causes the integration to fail during execution as the metadata Assembly is loaded again
        // into the execution Assembly Domain.  To resolve this we need to handle the AssemblyResolve event accordingly.
        private const string SystemRuntimeCompilerServicesUnsafe = "System.Runtime.CompilerServices.Unsafe";
        private const string SystemThreadingTasksExtensions = "System.Threading.Tasks.Extensions";
        private const string MicrosoftBclAsyncInterfaces = "Microsoft.Bcl.AsyncInterfaces";
        private const string SystemTextJson = "System.Text.Json";
        private const string SystemMemory = "System.Memory";
        private const string SystemBuffers = "System.Buffers";
        private const string SystemNumericsVectors = "System.Numerics.Vectors";

        /// <summary>
        /// Only the simple name is compared, so the version, culture and key token in args.Name are
        /// ignored. A request for System.Memory at any version gets whatever System.Memory.dll sits
        /// beside this assembly.
        /// </summary>
        public static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var requestedAssembly = new AssemblyName(args.Name);
            // Worked out once per event and shared by every TryLoad call below.
            var assemblyDirectory = AssemblyDirectory;

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemRuntimeCompilerServicesUnsafe,
                out var assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemThreadingTasksExtensions,
                out assembly))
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

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemBuffers,
                out assembly))
            {
                return assembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, SystemNumericsVectors,
                out assembly))
            {
                return assembly;
            }

            // Null tells the runtime this handler has no answer, so other handlers or the usual
            // load error deal with the request.
            return null;
        }

        private static bool TryLoad(AssemblyName requestedAssembly, string assemblyDirectory,
            string assemblyName, out Assembly assembly)
        {
            // The match ignores case, so "system.memory" matches the SystemMemory constant.
            if (requestedAssembly.Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
            {
                var assemblyPath = Path.Combine(assemblyDirectory, assemblyName + ".dll");
                // LoadFrom throws if the file is missing; nothing here catches that, so the
                // exception leaves the handler.
                assembly = Assembly.LoadFrom(assemblyPath);
                return true;
            }

            assembly = null;
            return false;
        }

        /// <summary>
        /// Taken from the executing assembly's Location, which is this library's file and not the
        /// host process.
        /// </summary>
        private static string AssemblyDirectory =>
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
    }
}
