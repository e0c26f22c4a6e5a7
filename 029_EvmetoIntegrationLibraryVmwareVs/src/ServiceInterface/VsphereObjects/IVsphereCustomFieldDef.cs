namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Definitions of all existing custom fields
    /// </summary>
    public interface IVsphereCustomFieldDef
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
        /// The type of object to which the container applies
        /// </summary>
        string ManagedObjectType { get; }
    }
}
