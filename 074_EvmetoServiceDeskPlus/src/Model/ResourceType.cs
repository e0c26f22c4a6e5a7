using System;
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Two resource types are equal when their TypeName matches exactly (case-sensitive); the
    /// singular name, the plural name and the parent play no part in equality or hashing.
    /// </summary>
    internal sealed class ResourceType : IEquatable<ResourceType>
    {
        [JsonConstructor]
        public ResourceType(string typeName, string singularName, string pluralName, ResourceType parentType = null)
        {
            TypeName = Ensure.String.IsNotNullOrEmpty(typeName, nameof(typeName));
            // The plural and singular names may be empty but not null; Undefined relies on this.
            PluralName = Ensure.String.IsNotNull(pluralName, nameof(pluralName));
            SingularName = Ensure.String.IsNotNull(singularName, nameof(singularName));
            ParentType = parentType;
        }

        /// <summary>
        /// The parent of this resource type if it has one.
        /// </summary>
        public ResourceType ParentType { get; }

        /// <summary>
        /// The name of the resource in CamelCased format (e.g. RequestTemplate)
        /// </summary>
        public string TypeName { get; }

        /// <summary>
        /// The pluralized name of the resource (e.g. request_templates)
        /// </summary>
        public string PluralName { get; }

        /// <summary>
        /// The singular name of the resource (e.g. request_template)
        /// </summary>
        public string SingularName { get; }

        public bool Equals(ResourceType other)
        {
            if (other is null)
            {
                return false;
            }
            // Equality is ordinal and case-sensitive, while the lookup cache in ResourceTypes
            // ignores case.
            return ReferenceEquals(this, other) || TypeName == other.TypeName;
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj) || obj is ResourceType type && Equals(type);
        }

        public override int GetHashCode()
        {
            // TypeName is never null after construction, so the null branch never yields 0 for a
            // constructed instance.
            return TypeName?.GetHashCode() ?? 0;
        }

        public static bool operator ==(ResourceType left, ResourceType right)
        {
            // Goes through object.Equals so that comparing null with null is true and comparing
            // null with an instance is false, without calling a member on a null operand.
            return object.Equals(left, right);
        }

        public static bool operator !=(ResourceType left, ResourceType right)
        {
            return !object.Equals(left, right);
        }

        public override string ToString()
        {
            return TypeName;
        }
    }
}
