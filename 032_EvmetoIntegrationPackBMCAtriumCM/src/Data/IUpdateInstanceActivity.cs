/*
 * Read-only view of the update inputs, including the ID of the instance to change.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IUpdateInstanceActivity
    {
        string Namespace { get;  }
        string ClassName { get;  }
        string DatasetName { get; }
        string InstanceId { get;  }
    }
}
