/*
 * Passes through the key, name, value type and managed object type of an SDK custom field
 * definition. The constructor stores the definition without a null check, so a null one fails on
 * the first property read.
 */
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereCustomFieldDef : IVsphereCustomFieldDef
    {
        private readonly CustomFieldDef _customFieldDef;

        public VsphereCustomFieldDef(CustomFieldDef customFieldDef)
        {
            _customFieldDef = customFieldDef;
        }

        public int Key => _customFieldDef.Key;

        public string Name => _customFieldDef.Name;

        public string Type => _customFieldDef.Type;

        public string ManagedObjectType => _customFieldDef.ManagedObjectType;
    }
}
