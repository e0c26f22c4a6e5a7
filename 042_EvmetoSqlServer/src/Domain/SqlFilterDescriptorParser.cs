namespace Evmeto.SqlServer.Domain
{
    using System.Management.Automation;
    using Evmeto.IntegrationModule.Common;

    /// <summary>
    /// Reads filters given as PowerShell objects for one table: a filter on a column that the
    /// table does not have is refused here.
    /// </summary>
    public sealed class SqlFilterDescriptorParser : FilterDescriptorParserBase
    {
        private readonly SchemaTable _table;

        public SqlFilterDescriptorParser(SchemaTable table)
        {
            _table = table;
        }

        protected override object GetFilterValue(string id, object value)
        {
            if (!_table.HasColumn(id))
            {
                throw ExceptionFactory.InvalidColumnException(_table.QualifiedTableName, id);
            }

            return value is PSObject psObject && psObject.BaseObject != null ? psObject.BaseObject : value;
        }
    }
}
