/*
 * Manages vSphere custom attributes through the server's CustomFieldsManager, which is fetched the
 * first time it is needed and reused for the life of the service. Adding, removing and setting
 * fields call UpdateViewData afterwards, so later reads of Field see the change. GetCustomFields
 * pairs each value read for a virtual machine or host with its definition from the manager.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class CustomFieldsService : ServiceUtility, ICustomFieldsService
    {
        /// <summary>
        /// Stays null until FieldsManager first runs, and is not refreshed afterwards except
        /// through UpdateViewData.
        /// </summary>
        private CustomFieldsManager _customFieldsManager;
        public CustomFieldsService(VimClient vimClient, IVsphereService vsphereSvc) : base(vimClient, vsphereSvc)
        {

        }

        public void SetCustomField(int fieldKey, string value, MoRef objRef)
        {
            FieldsManager.SetField(objRef, fieldKey, value);
            FieldsManager.UpdateViewData();
        }

        public void RemoveCustomField(int fieldKey)
        {
            FieldsManager.RemoveCustomFieldDef(fieldKey);
            FieldsManager.UpdateViewData();
        }

        public int AddCustomField(string name, string objType)
        {
            var def = FieldsManager.AddCustomFieldDef(name, objType, null, null);
            FieldsManager.UpdateViewData();
            return def.Key;
        }

        /// <summary>
        /// Both the name and the managed object type must match exactly. The result is null when
        /// the manager has no fields or no field matches.
        /// </summary>
        public int? FindCustomField(string name, string objType)
        {
            var result = FieldsManager.Field?.FirstOrDefault(f => f.Name == name && f.ManagedObjectType == objType);
            return result?.Key;
        }

        public IList<IVsphereCustomField> GetCustomFields(MoRef objRef)
        {
            var fieldDefs = GetCustomFieldDef();
            var fieldValues = GetCustomFieldValues(objRef);
            var results = new List<IVsphereCustomField>();

            foreach (var fieldValue in fieldValues)
            {
                // First throws when a value's key has no matching definition, so every value must
                // have a definition in the manager's field list.
                var fieldDef = fieldDefs.First(f => f.Key == fieldValue.Key);
                results.Add(new VsphereCustomField(fieldDef, fieldValue));
            }

            return results;
        }

        /// <summary>
        /// Returns an empty list instead of failing when the manager reports no fields.
        /// </summary>
        public IList<IVsphereCustomFieldDef> GetCustomFieldDef()
        {
            var defs = new List<IVsphereCustomFieldDef>();

            if (FieldsManager.Field == null)
            {
                return defs;
            }

            defs.AddRange(FieldsManager.Field.Select(f => new VsphereCustomFieldDef(f)));

            return defs;
        }

        /// <summary>
        /// Only "VirtualMachine" and "HostSystem" references are routed. Any other type raises
        /// VsphereServiceException.
        /// </summary>
        private IEnumerable<IVsphereCustomFieldValue> GetCustomFieldValues(MoRef objRef)
        {
            switch (objRef.Type)
            {
                case "VirtualMachine":
                    return VsphereSvc.Vm.GetCustomFieldValues(objRef);
                case "HostSystem":
                    return VsphereSvc.Host.GetCustomFieldValues(objRef);

                default:
                    throw new VsphereServiceException("Retrieving custom field values for object type '" + objRef.Type + "' is not supported.");
            }
        }

        /// <summary>
        /// The view is loaded on first access by passing null properties to GetView.
        /// </summary>
        private CustomFieldsManager FieldsManager
        {
            get
            {
                if (_customFieldsManager != null)
                {
                    return _customFieldsManager;
                }

                var customFieldsManagerRef = VimClient.ServiceContent.CustomFieldsManager;
                _customFieldsManager = (CustomFieldsManager)VimClient.GetView(customFieldsManagerRef, null);

                return _customFieldsManager;
            }
        }
    }
}
