/*
 * Describes one resource type: its field collection plus the fields that play the primary key,
 * display value and parent key roles, which ResourceInfoConverter fills in. GetField and
 * TryGetField search the collection by Name and then by display name; GetField throws a
 * field-not-found exception naming the resource type when neither matches.
 */
using EnsureThat;
using Evmeto.ServiceDeskPlus.Exceptions;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    [JsonConverter(typeof(ResourceInfoConverter))]
    internal sealed class ResourceInfo
    {
        public ResourceInfo(ResourceType resourceType)
        {
            ResourceType = Ensure.That(resourceType).IsNotNull();

            Fields = new ResourceFieldCollection();
        }

        public ResourceFieldInfo DisplayValueField { get; set; }

        public ResourceFieldCollection Fields { get; }

        public ResourceFieldInfo ParentKeyField { get; set; }

        public ResourceFieldInfo PrimaryKeyField { get; set; }

        public ResourceType ResourceType { get; }

        public ResourceFieldInfo GetField(string name)
        {
            if (!TryGetField(name, out ResourceFieldInfo result))
            {
                throw ExceptionFactory.FieldNotFoundException(ResourceType, name);
            }

            return result;
        }

        public override string ToString()
        {
            // The plural name also serves as the text shown for this object.
            return ResourceType.PluralName;
        }

        public bool TryGetField(string name, out ResourceFieldInfo result)
        {
            return Fields.TryGetField(name, out result);
        }
    }
}
