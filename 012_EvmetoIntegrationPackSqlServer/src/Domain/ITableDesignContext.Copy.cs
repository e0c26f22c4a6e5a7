/*
 * Fluent designer steps; each returns the context, so activities chain them after WithTable.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{

    public interface ITableDesignContext
    {
        ITableDesignContext AddFilters();

        ITableDesignContext AddOutputs();

        ITableDesignContext AddInputsForInsert();

        ITableDesignContext AddInputsForUpdate();
    }
}
