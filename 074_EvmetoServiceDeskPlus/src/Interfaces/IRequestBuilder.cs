/*
 * Choosing a resource type yields a ResourceCollection that request building continues from.
 */
using Evmeto.ServiceDeskPlus.Core;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    internal interface IRequestBuilder
    {
        ResourceCollection WithResourceType(ResourceType resourceType);
    }
}
