/*
 * Exposes the catalog SQL texts as properties. Each property is read by name from the embedded
 * resource set every time it is accessed.
 */
using System.Resources;

namespace Evmeto.IntegrationPack.SqlServer.Properties
{
    /// <summary>
    /// The catalog SQL the gateway runs, read from the embedded resources (the module's
    /// Resource.resx, shared with the SQL Server module).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the manifest name of the embedded resources in this assembly,
        /// or the lookups fail.
        /// </summary>
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("Evmeto.IntegrationPack.SqlServer.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// nameof ties each resource key to its property name, so renaming a property changes the
        /// key it reads. A key that is missing from the resources gives null.
        /// </summary>
        internal static string GetDatabaseNamesSql => ResourceManager.GetString(nameof(GetDatabaseNamesSql));
        internal static string GetTableNamesSql => ResourceManager.GetString(nameof(GetTableNamesSql));
        internal static string GetViewNamesSql => ResourceManager.GetString(nameof(GetViewNamesSql));
        internal static string GetProcedureNamesSql => ResourceManager.GetString(nameof(GetProcedureNamesSql));
        internal static string GetFunctionNamesSql => ResourceManager.GetString(nameof(GetFunctionNamesSql));
        internal static string GetTableSchemaSql => ResourceManager.GetString(nameof(GetTableSchemaSql));
        internal static string GetColumnInfoSql => ResourceManager.GetString(nameof(GetColumnInfoSql));
    }
}
