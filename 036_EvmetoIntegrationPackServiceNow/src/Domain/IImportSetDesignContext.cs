/*
 * Design helper for an import set whose two methods return the context, so input and output
 * creation can be chained.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IImportSetDesignContext
    {
        IImportSetDesignContext AddInputs();
        IImportSetDesignContext AddOutputs();
    }
}
