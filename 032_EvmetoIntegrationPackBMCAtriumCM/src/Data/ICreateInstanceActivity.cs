/*
 * Read-only view of the inputs a create request needs.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface ICreateInstanceActivity
    {
        string Namespace { get; }
        string ClassName { get; }
        string DatasetName { get; }
    }
}
