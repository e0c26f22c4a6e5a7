/*
 * Supplies an AppDomain.AssemblyResolve handler that answers only for Newtonsoft.Json. It loads
 * whatever Newtonsoft.Json.dll sits beside the executing assembly, whatever version was requested.
 * Every other name gets null, so the runtime continues its normal lookup failure.
 */
using System;
using System.IO;
using System.Reflection;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Authenticate
{
    static class AssemblyResolver
    {
        public const string NewtonsoftJson = @"Newtonsoft.Json";

        public static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name);

            // Compares only the simple name, ordinal and case-sensitive, so the requested version
            // and public key token play no part.
            if (assemblyName.Name != NewtonsoftJson)
                return null;

            string dllNewtonsoftPath = GetDllPath("Newtonsoft.Json.dll");

            if (dllNewtonsoftPath.IsNullOrEmpty())
                return null;

            return Assembly.LoadFrom(dllNewtonsoftPath);
        }

        static string GetDllPath(string dllName)
        {
            string dllFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (dllFolder == null)
                throw ExceptionFactory.ErrorRetrievingAssemblyFolder();

            return Path.Combine(dllFolder, dllName);
        }
    }
}
