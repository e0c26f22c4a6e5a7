/*
 * Extension methods that read the database name, the table name and the encryption choice from a
 * design context's properties, and report whether the database name changed.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public static class DesignContextEx
    {
        public static string GetDatabaseName(this IDesignContext source)
        {
            return source.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
        }

        public static string GetTableName(this IDesignContext source)
        {
            return source.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
        }

        public static bool IsColumnEncryptionEnabled(this IDesignContext source)
        {
            // A missing key defaults to "False", and any text that is not a boolean also gives
            // false. So only "true", in any letter case, turns encryption on.
            return bool.TryParse(source.Properties.GetValueOrDefault(DesignTimeKeys.IncludeEncryptedColumns, bool.FalseString), out var enabled) && enabled;
        }

        public static bool HasDatabaseNameChanged(this IDesignContext source)
        {
            return source.HasPropertyChanged(DesignTimeKeys.DatabaseName);
        }
    }
}
