namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Custom fields that are set on a given entity
    /// </summary>
    public interface IVsphereCustomField
    {
        /// <summary>
        /// Key
        /// </summary>
        int Key { get; }

        /// <summary>
        /// Name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// The type of object to which the container applies.
        /// </summary>
        string ManagedObjectType { get; }

        /// <summary>
        /// Value
        /// </summary>
        string Value { get; }
    }
}
