/*
 * Extension helpers that read the database, table and encryption properties from a design context,
 * so that designers share one spelling of each property key.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public static class DesignContextEx
    {
        public static bool IsColumnEncryptionEnabled(this IDesignContext source)
        {
            // The "False" fallback and TryParse together mean an absent or unreadable setting
            // reports encryption as off.
            bool.TryParse(source.Properties.GetValueOrDefault("Include Encrypted Columns", bool.FalseString), out var enableAe);

            return enableAe;
        }

        public static string GetDatabaseName(this IDesignContext source)
        {
            return source.Properties.GetValueOrDefault("Database Name");
        }

        public static string GetTableName(this IDesignContext source)
        {
            return source.Properties.GetValueOrDefault("Table Name");
        }

        /// <summary>
        /// SelectRowsActivityDesigner uses this to clear the table choice when the database
        /// selection changes.
        /// </summary>
        public static bool HasDatabaseNameChanged(this IDesignContext source)
        {
            return source.HasPropertyChanged("Database Name");
        }
    }
}
