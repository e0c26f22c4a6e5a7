namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// One value set on an object; Key matches IVsphereCustomFieldDef.Key.
    /// </summary>
    public interface IVsphereCustomFieldValue
    {
        /// <summary>
        /// Key
        /// </summary>
        int Key { get; }

        /// <summary>
        /// Value
        /// </summary>
        string Value { get; }
    }
}
