/*
 * Supplies filter values converted to the Oracle type of the column they target. GetFilterValue
 * looks the column up in the schema table, then converts the value through OracleConvert. An
 * unknown column raises the ExceptionFactory column error. Any conversion failure is rethrown as
 * InvalidParameterValueException, whose message keeps the value, the column name and the original
 * message.
 */
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public class OracleFilterDescriptorParser : FilterDescriptorParserBase
    {
        private readonly SchemaTable _schemaTable;

        public OracleFilterDescriptorParser(SchemaTable schemaTable)
        {
            _schemaTable = schemaTable;
        }

        protected override object GetFilterValue(string id, object value)
        {
            var columnInfo = GetColumnInfo(id);
            return Convert(value, columnInfo);
        }

        private ColumnInfo GetColumnInfo(string name)
        {
            ColumnInfo columnInfo;

            if (_schemaTable.Columns.TryGetValue(name, out columnInfo))
                return columnInfo;

            throw ExceptionFactory.InvalidColumnException(_schemaTable.TableName, name);
        }

        protected object Convert(object value, ColumnInfo columnInfo)
        {
            try
            {
                return OracleConvert.Convert(value, columnInfo.ProviderType);
            }
            catch (System.Exception e)
            {
                throw new InvalidParameterValueException(
                    string.Format("The value '{0}' is not valid for column '{1}. {2}",
                        value,
                        columnInfo.ColumnName,
                        e.Message));
            }
        }
    }
}
