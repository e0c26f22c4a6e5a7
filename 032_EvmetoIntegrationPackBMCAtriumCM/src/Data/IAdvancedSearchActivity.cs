/*
 * Read-only view of the Advanced Search inputs that the execute context's matching overload
 * receives.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IAdvancedSearchActivity
    {
        string Namespace { get; }
        string ClassName { get; }
        string DatasetName { get;  }
        string SearchCriteria { get; }
        uint FirstRetrieve { get; }
        uint MaxRetrieve { get; }
        string SortBy { get; }
        bool AscendingOrder { get;  }
    }
}
