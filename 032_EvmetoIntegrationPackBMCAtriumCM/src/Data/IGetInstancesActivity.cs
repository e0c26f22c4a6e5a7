/*
 * Read-only view of the Get Instances inputs: location plus paging and sort settings.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IGetInstancesActivity
    {
        string Namespace { get; }
        string ClassName { get; }
        string DatasetName { get; }
        uint FirstRetrieve { get; }
        uint MaxRetrieve { get; }
        string SortBy { get; }
        bool AscendingOrder { get; }
    }
}
