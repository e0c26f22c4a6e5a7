/*
 * Represents a resource type string of the form namespace/type and splits it at the first slash
 * into ProviderNamespace and Type. Null, empty or blank input, or a lone slash, produces an empty
 * instance whose fields all stay null, so IsNull is true. Equality and hashing ignore case.
 * Implicit conversions let it be created from a string and used in place of one.
 */
using System;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureResourceType
    {
        private readonly string _resourceType;

        public AzureResourceType(string resourceType)
        {
            if (resourceType.IsNullOrEmpty() || resourceType.Trim().IsNullOrEmpty() || resourceType.Trim() == "/")
            {
                // Returns early without validation, leaving _resourceType, ProviderNamespace and
                // Type null.
                return;
            }

            Validate(resourceType);
            Parse(resourceType);
            // Stores the original, untrimmed text; this is what ToString returns and what equality
            // compares.
            _resourceType = resourceType;
        }

        /// <summary>
        /// Joins the two parts with a slash; two empty parts give "/", which makes an empty
        /// instance.
        /// </summary>
        public AzureResourceType(string providerNamespace, string resourceType) : this(providerNamespace + "/" + resourceType)
        {
        }

        public bool IsNull => _resourceType.IsNullOrEmpty();

        private static void Validate(string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (!value.Contains("/"))
            {
                throw ExceptionFactory.InvalidResourceTypeFormatEx(value);
            }
        }

        public string ProviderNamespace { get; private set; }

        public string Type { get; private set; }

        private void Parse(string resourceType)
        {
            // Splits at the first slash only. For "Microsoft.Network/virtualNetworks/subnets",
            // ProviderNamespace is "Microsoft.Network" and Type is "virtualNetworks/subnets"; for
            // "/x" the namespace becomes null.
            var providerDelim = resourceType.IndexOf("/", 0, StringComparison.InvariantCultureIgnoreCase);

            ProviderNamespace = resourceType.Substring(0, providerDelim);
            if (ProviderNamespace.IsNullOrEmpty())
            {
                ProviderNamespace = null;
            }

            Type = resourceType.Substring(providerDelim + 1);
            if (Type.IsNullOrEmpty())
            {
                Type = null;
            }
        }

        protected bool Equals(AzureResourceType other)
        {
            return _resourceType.EqualsIgnoreCase(other._resourceType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AzureResourceType)obj);
        }

        public static bool operator ==(AzureResourceType lhs, AzureResourceType rhs)
        {
            // Null on the left equals only null; otherwise the comparison goes to Equals, which
            // also requires the same runtime type.
            return ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals((object)rhs);
        }
        
        public static bool operator !=(AzureResourceType lhs, AzureResourceType rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            // Lower-casing before hashing keeps the hash consistent with the case-insensitive
            // Equals.
            return _resourceType?.ToLower().GetHashCode() ?? 0;
        }

        public static implicit operator AzureResourceType(string resourceType)
        {
            return new AzureResourceType(resourceType);
        }
        
        public static implicit operator string(AzureResourceType resourceType)
        {
            return resourceType?.ToString();
        }

        public override string ToString()
        {
            return _resourceType;
        }
    }
}
