/*
 * Handler for AppDomain.AssemblyResolve that loads System.Runtime.CompilerServices.Unsafe,
 * System.Text.Json or System.IO.Pipelines from the folder holding this pack's assembly when the
 * runtime cannot find them. Only the simple name is compared, case-insensitively, so whichever
 * version sits in that folder is loaded whatever version was requested. Any other request returns
 * null, which leaves the normal load failure or other handlers in charge. ActivityBase attaches it
 * only for the length of each call.
 */
using System;
using System.IO;
using System.Reflection;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    public static class AssemblyResolver
    {
        /// <summary>
        /// Computed on each access from the location of this executing assembly, the pack's own
        /// DLL.
        /// </summary>
        private static string AssemblyDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Parses the full display name; for example, "System.Text.Json, Version=…,
            // PublicKeyToken=…" gives the Name "System.Text.Json", which matches the second check
            // below.
            var requestedAssembly = new AssemblyName(args.Name);
            var assemblyDirectory = AssemblyDirectory;

            // The three names are distinct, so at most one check matches and their order does not
            // affect the result.
            if (TryLoad(
                requestedAssembly,
                assemblyDirectory,
                assemblyName: "System.Runtime.CompilerServices.Unsafe",
                out var runtimeCompilerServicesUnsafeAssembly))
            {
                return runtimeCompilerServicesUnsafeAssembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, assemblyName: "System.Text.Json", out var systemTextJsonAssembly))
            {
                return systemTextJsonAssembly;
            }

            if (TryLoad(requestedAssembly, assemblyDirectory, assemblyName: "System.IO.Pipelines", out var systemIoPipelinesAssembly))
            {
                return systemIoPipelinesAssembly;
            }

            return null;
        }

        private const string SystemRuntimeCompilerServicesUnsafe = "System.Runtime.CompilerServices.Unsafe";
        private const string SystemThreadingTasksExtensions = "System.Threading.Tasks.Extensions";
        private const string MicrosoftBclAsyncInterfaces = "Microsoft.Bcl.AsyncInterfaces";
        private const string SystemTextJson = "System.Text.Json";
        private const string SystemMemory = "System.Memory";
        private const string SystemBuffers = "System.Buffers";
        private const string SystemNumericsVectors = "System.Numerics.Vectors";
        private const string SystemIoPipelines = "System.IO.Pipelines";

        private static bool TryLoad(AssemblyName requestedAssembly, string assemblyDirectory, string assemblyName, out Assembly assembly)
        {
            // An ordinal, case-insensitive comparison of the simple name only; culture, version
            // and public key token are ignored.
            if (requestedAssembly.Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
            {
                var sharedAssemblyPath = Path.Combine(assemblyDirectory, $"{assemblyName}.dll");
                // The path is the folder plus "<name>.dll"; if that file is absent, LoadFrom
                // throws inside the handler instead of TryLoad returning false.
                assembly = Assembly.LoadFrom(sharedAssemblyPath);
                return true;
            }

            assembly = null;
            return false;
        }
    }
}
