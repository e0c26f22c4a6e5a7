/*
 * Defines the fields of a custom attribute and converts between attribute types and vSphere object
 * type names through one two-entry map.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class CustomField : ObjectInfo
    {
        internal static new IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Key").WithLabel("Attribute Key").WithType(typeof(string)),
                Field("ManagedObjectType").WithLabel("Attribute Type").WithType(typeof(string)),
                Field("Name").WithLabel("Attribute Name").WithType(typeof(string)),
                Field("Value").WithLabel("Attribute Value").WithType(typeof(string))
            });

        /// <summary>
        /// Maps an attribute type back to its object type: "Global" gives null, "Host" gives
        /// "HostSystem" and "VM" gives "VirtualMachine". Any other text, null included, matches no
        /// entry, and First throws InvalidOperationException.
        /// </summary>
        public static string ObjectType(string attributeType)
        {
            if (attributeType == "Global")
            {
                return null;
            }
            return ObjectTypeToAttributeTypeMap.First(item => item.Value == attributeType).Key;
        }

        /// <summary>
        /// This is the inverse of ObjectType: an empty object type means "Global", and
        /// "VirtualMachine" gives "VM", so ObjectType(AttributeType(x)) returns x for both map
        /// keys.
        /// </summary>
        public static string AttributeType(string objectType)
        {
            if (objectType.IsNullOrEmpty())
            {
                return "Global";
            }
            return ObjectTypeToAttributeTypeMap.GetValueOrDefault(objectType);
        }

        private static readonly IDictionary<string, string> ObjectTypeToAttributeTypeMap = new Dictionary<string, string>
        {
            ["HostSystem"] = "Host",
            ["VirtualMachine"] = "VM"
        };
    }
}
