using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    /// <summary>
    /// Creates, finds, sets and removes custom fields, and lists definitions and the values set on
    /// an object.
    /// </summary>
    public interface ICustomFieldsService
    {
        /// <summary>
        /// Adds a new custom field to vc custom fields.
        /// </summary>
        /// <param name="name">Custom fields name for the vm or host.</param>
        /// <param name="objType">ManagedObjectReference type (vm/host). </param>
        /// <returns>Key for the new custom field.</returns>
        int AddCustomField(string name, string objType);

        /// <summary>
        /// Finds whether the custom field exists.
        /// </summary>
        /// <param name="name">Name of the custom field.</param>
        /// <param name="objType">ManagedObjectReference type (vm/host). </param>
        /// <returns>The Id of the object if found or null.</returns>
        int? FindCustomField(string name, string objType);

        /// <summary>
        /// Sets the custom field on a certain object (i.e. Vm, Host ,...)
        /// </summary>
        /// <param name="fieldKey">Custom fields name.</param>
        /// <param name="value">Field value.</param>
        /// <param name="objRef">ManagedObjectReference of the object onto which the custom field is to be set.</param>
        void SetCustomField(int fieldKey, string value, MoRef objRef);

        /// <summary>
        /// Removes a custom field from vc custom fields.
        /// </summary>
        /// <param name="fieldKey">Custom fields Key.</param>
        void RemoveCustomField(int fieldKey);

        /// <summary>
        /// Gets all custom fields that are set on the given object
        /// </summary>
        /// <param name="objRef">ManagedObjectReference type</param>
        /// <returns>Custom fields</returns>
        IList<IVsphereCustomField> GetCustomFields(MoRef objRef);

        /// <summary>
        /// Gets all custom field definitions
        /// </summary>
        /// <returns>Custom field definitions</returns>
        IList<IVsphereCustomFieldDef> GetCustomFieldDef();
    }
}
