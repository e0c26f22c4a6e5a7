/*
 * Builds the design surface for an insert-row activity: database and table pickers with
 * descriptions, the encryption toggle, connection and timeout parameters, then one dynamic
 * parameter per writable column. Each stage needs a non-blank choice in the one before it, and
 * changing the database clears the table.
 */
using System.Collections;
using System.Linq;

using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InsertRowActivityDesigner : SqlActivityDesigner
    {
        public InsertRowActivityDesigner(IDatabaseServer databaseServer) : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            context.AddDiscovery(DesignTimeKeys.DatabaseName)
                   .WithDescription("The database you want to connect to.")
                   .WithOptions(ListDatabaseNames())
                   .WithValue(databaseName);

            if (string.IsNullOrWhiteSpace(databaseName)) return;

            // The table choice is emptied when the database just changed, so a stale table name
            // from another database is not offered as the value.
            var schemaTableName = context.HasPropertyChanged(DesignTimeKeys.DatabaseName) ? string.Empty : context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
            context.AddDiscovery(DesignTimeKeys.TableName)
                   .WithDescription("The database table that you want to connect to.")
                   .WithOptions(ListTableAndViewNames(databaseName))
                   .WithValue(schemaTableName);

            if (string.IsNullOrWhiteSpace(schemaTableName)) return;

            var alwaysEncrypted = context.IsColumnEncryptionEnabled();

            context.AddDiscovery(DesignTimeKeys.IncludeEncryptedColumns)
                   .WithOptions(bool.FalseString, bool.TrueString)
                   .WithValue(alwaysEncrypted.ToString());

            context.AddParameter(CommandActivityParameters.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(DesignTimeKeys.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            var schemaTable = GetSchemaTable(databaseName, schemaTableName, alwaysEncrypted);
            // Encrypted columns are kept only when the toggle is on, and unencrypted columns
            // always stay. Example: with the toggle off, an encrypted Ssn column and a plain Name
            // column give only Name.
            var columns = schemaTable.GetModifiableColumns()
                 .Where(c => !c.IsEncrypted || alwaysEncrypted);

            foreach (var column in columns)
            {
                // Each column becomes a parameter named after it, with its data type. A column
                // that does not allow nulls is mandatory, so the user must supply a value for it.
                context.AddParameter(column.ColumnName)
                       .WithDataType(column.DataType)
                       .IsMandatory(!column.IsNullAllowed)
                       .IsDynamic(true);
            }
        }
    }
}
