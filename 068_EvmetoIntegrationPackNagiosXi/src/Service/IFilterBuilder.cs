/*
 * Builds the filters and returns them as one string.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public interface IFilterBuilder
    {
        string BuildFilters();
    }
}
