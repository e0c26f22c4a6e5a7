/*
 * Copies key and value from an SDK custom field value at construction. Only string-typed values
 * carry text, so any other subtype gives a null Value.
 */
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereCustomFieldValue : IVsphereCustomFieldValue
    {
        public VsphereCustomFieldValue(CustomFieldValue customFieldValue)
        {
            Key = customFieldValue.Key;
            Value = GetStringValue(customFieldValue);
        }

        public int Key { get; }

        public string Value { get; }
        
        private static string GetStringValue(CustomFieldValue customFieldValue)
        {
            // The as-cast yields null for a non-string subclass instead of throwing.
            return (customFieldValue as CustomFieldStringValue)?.Value;
        }
    }
}
