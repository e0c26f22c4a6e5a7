/*
 * Joins a custom field definition with one value of that field. Name, type and owning object type
 * come from the definition, and the text comes from the value.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereCustomField : IVsphereCustomField
    {
        private readonly IVsphereCustomFieldDef _def;
        private readonly IVsphereCustomFieldValue _value;

        public VsphereCustomField(IVsphereCustomFieldDef def, IVsphereCustomFieldValue value)
        {
            _def = def;
            _value = value;
            // Validation runs in the constructor, so a pair with differing keys throws
            // VsphereServiceException and is never built. A null definition or value fails here
            // when its Key is read.
            Validate();
        }

        private void Validate()
        {
            if (_def.Key != _value.Key)
            {
                throw new VsphereServiceException($"Key missmatch for field '{_def.Name}'");
            }
        }


        public int Key => _def.Key;

        public string Name => _def.Name;

        public string Type => _def.Type;

        public string ManagedObjectType => _def.ManagedObjectType;

        public string Value => _value.Value;
    }
}
