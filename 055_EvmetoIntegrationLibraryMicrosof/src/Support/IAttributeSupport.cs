/*
 * Checks, one operation at a time, whether an attribute may be used to create, update, filter,
 * output or order records.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support
{
    public interface IAttributeSupport
    {
        bool IsSupportedForCreate(IAttributeInfo attr);
        bool IsSupportedForUpdate(IAttributeInfo attr);
        bool IsSupportedForFilter(IAttributeInfo attr);
        bool IsSupportedForOutput(IAttributeInfo attr);
        bool IsSupportedForOrderBy(IAttributeInfo attr);
    }
}
