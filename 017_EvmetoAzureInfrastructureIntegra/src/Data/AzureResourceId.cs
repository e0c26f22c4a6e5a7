/*
 * Parses a full Azure resource id by splitting it on '/' into subscription, resource group,
 * provider namespace, resource type and names, and compares ids as text ignoring case. Null or
 * blank input yields an empty id whose parts all stay null, which IsNull reports. Other input must
 * pass Validate, and Parse then sets the component properties once in the constructor. Implicit
 * conversions let strings and ids be used interchangeably, and ChangeResourceGroup rebuilds an id
 * under another group.
 */
using System;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Extensions;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureResourceId
    {
        private readonly string _id;

        private const string Subscriptions = "subscriptions";
        private const string ResourceGroups = "resourceGroups";
        private const string Providers = "providers";

        public AzureResourceId(string id)
        {
            if (id.IsNullOrEmpty() || id.Trim().IsNullOrEmpty())
            {
                return;
            }

            Validate(id);
            Parse(id);

            _id = id;
        }

        /// <summary>
        /// True for an id built from null, empty or whitespace text, where _id was never assigned.
        /// </summary>
        public bool IsNull => _id.IsNullOrEmpty();

        private void Parse(string id)
        {
            try
            {
                var arr = id.Split('/').ToList();
                var providerNamespace = string.Empty;
                var providerNamespaceIndex = 0;
                var resourceType = string.Empty;
                var resourceName = string.Empty;

                // Trace for
                // '/subscriptions/s1/resourceGroups/rg/providers/Microsoft.KeyVault/vaults/kv/secrets/sec':
                // the leading '/' gives an empty segment 0, SubscriptionId becomes 's1',
                // ResourceGroup 'rg', providerNamespace 'Microsoft.KeyVault' at index 6; segments
                // 7 to 10 have offsets 1 to 4 from it, so odd offsets build the type
                // 'vaults/secrets' and even ones the name 'kv/sec'.
                for (var index = 0; index < arr.Count; index++)
                {
                    var part = arr[index];

                    // Only the first occurrence of each keyword is taken; once a part is set, a
                    // later segment with the same text falls through to the type and name branch.
                    if (part.EqualsIgnoreCase(Subscriptions) && SubscriptionId.IsNullOrEmpty())
                    {
                        // A keyword as the last segment makes index + 1 out of range; the catch
                        // below turns that into the parse exception.
                        SubscriptionId = arr[index + 1];
                    }
                    else if (part.EqualsIgnoreCase(ResourceGroups) && ResourceGroup.IsNullOrEmpty())
                    {
                        ResourceGroup = arr[index + 1];
                    }
                    else if (part.EqualsIgnoreCase(Providers) && providerNamespace.IsNullOrEmpty())
                    {
                        providerNamespace = arr[index + 1];
                        providerNamespaceIndex = index + 1;
                    }
                    else if (providerNamespace.IsNotNullOrEmpty() && providerNamespaceIndex != 0 && index > providerNamespaceIndex)
                    {
                        var providerNamespaceIndexOffset = index - providerNamespaceIndex;

                        if (IsResourceNamePart(providerNamespaceIndexOffset))
                        {
                            AppendPart(ref resourceName, part);
                        }
                        else
                        {
                            AppendPart(ref resourceType, part);
                        }
                    }
                }

                // For the trace above this gives 'Microsoft.KeyVault/vaults/secrets'.
                ResourceType = new AzureResourceType(providerNamespace + "/" + resourceType);
                ResourceFullName = resourceName;
                // ResourceName is only the last segment, while ResourceFullName joins every name
                // segment, e.g. 'sec' against 'kv/sec'.
                ResourceName = arr.Last();
            }
            catch (Exception ex)
            {
                throw ExceptionFactory.ResourceIdParseEx(id, ex);
            }
        }

        /// <summary>
        /// Joins segments with '/' and no leading slash: '' then 'vaults' gives 'vaults', then
        /// 'vaults/secrets'.
        /// </summary>
        private static void AppendPart(ref string value, string part)
        {
            if (value.IsNotNullOrEmpty())
            {
                value += "/";
            }

            value += part;
        }

        private static bool IsResourceNamePart(int providerNamespaceIndexOffset)
        {
            // At this point whe know this is a resource.
            // Whether this item within resourceId array is relevant to resource name depends on its relative index from 'providers' keyword in the resourceId.
            // + 1 = providerNamespace e.g. Microsoft.KeyVault
            // + 2 = resourceType (e.g. vaults)
            // + 3 = name (e.g. my-keyvault)
            // + 4 = child resource type (e.g. secrets)
            // + 5 = child resource name (e.g. my-secret)

            return IsEven(providerNamespaceIndexOffset);
        }

        private static bool IsEven(int number) => (number % 2 == 0);

        private static void Validate(string id)
        {
            if (id.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(id));
            }

            // These are substring tests ignoring case, not checks of segment positions.
            if (!id.Contains("/") || !id.ToLower().Contains(Subscriptions.ToLower()) ||
                !id.ToLower().Contains(ResourceGroups.ToLower()) ||
                !id.ToLower().Contains(Providers.ToLower()))
            {
                throw ExceptionFactory.InvalidResourceIdFormatEx(id);
            }
        }

        #region Components of resource id

        public string SubscriptionId { get; private set; }

        public string ResourceGroup { get; private set; }

        /// <summary>
        /// Rebuilt from the parsed parts with fixed casing, e.g.
        /// '/subscriptions/s1/resourceGroups/rg', rather than cut from the original text.
        /// </summary>
        public string ResourceGroupId => $"/subscriptions/{SubscriptionId}/resourceGroups/{ResourceGroup}";

        public AzureResourceType ResourceType { get; private set; }

        public string ResourceName { get; private set; }

        public string ResourceFullName { get; private set; }

        #endregion

        #region Equality


        protected bool Equals(AzureResourceId other)
        {
            return _id.EqualsIgnoreCase(other._id);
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

            return Equals((AzureResourceId)obj);
        }

        public static bool operator ==(AzureResourceId lhs, AzureResourceId rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }

            // Routes through Equals(object), which requires the same runtime type, so a subclass
            // instance never equals a base instance.
            return lhs.Equals((object)rhs);
        }

        public static bool operator !=(AzureResourceId lhs, AzureResourceId rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            // Lowercased so ids differing only in case hash alike; an empty id hashes to 0.
            return _id?.ToLower().GetHashCode() ?? 0;
        }

        #endregion

        #region Implicit converters

        /// <summary>
        /// Implicit cast helper
        /// </summary>
        /// <param name="id">The string representation of the resource id.</param>
        /// <returns>The <see cref="AzureResourceId"/> object.</returns>
        public static implicit operator AzureResourceId(string id)
        {
            // Every conversion from a string runs validation and parsing, so assigning malformed
            // text throws here.
            return new AzureResourceId(id);
        }

        /// <summary>
        /// Implicit cast helper
        /// </summary>
        /// <param name="id">The resource id.</param>
        /// <returns> The <see cref="string"/> representation of the resource id.</returns>
        public static implicit operator string(AzureResourceId id)
        {
            return id?.ToString();
        }
        #endregion

        /// <inheritdoc />
        public override string ToString()
        {
            return _id;
        }

        public static AzureResourceId ChangeResourceGroup(AzureResourceId id, string newGroupId)
        {
            // Keeps everything from the first '/providers' on (any case) and prefixes newGroupId,
            // e.g. '/subscriptions/s2/resourceGroups/rg2' plus
            // '/providers/Microsoft.KeyVault/vaults/kv'; newGroupId should have no trailing slash,
            // like ResourceGroupId, and the result is validated and parsed again.
            var restOfId = id._id.IndexOf("/providers", StringComparison.InvariantCultureIgnoreCase);
            var restOfIdWithoutProvider = id._id.Substring(restOfId);

            return new AzureResourceId(newGroupId + restOfIdWithoutProvider);
        }
    }
}
