/*
 * Supplies a mapper bound to one resource type, through which records of that type are read and
 * written.
 */
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    internal interface IResourceMapperFactory
    {
        IServiceDeskMapper CreateMapper(ResourceType resourceType);
    }
}
