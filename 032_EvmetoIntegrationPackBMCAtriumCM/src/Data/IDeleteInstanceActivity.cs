/*
 * Read-only view of the delete inputs, including the ID of the instance to remove.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IDeleteInstanceActivity 
    {
        string Namespace { get; }
        string ClassName { get; }
        string DatasetName { get; }
        string InstanceId { get;  }
    }
}
