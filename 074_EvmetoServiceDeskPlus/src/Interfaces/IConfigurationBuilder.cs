/*
 * Internal contract whose Build call produces the ServiceDeskInfo configuration object.
 */
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    internal interface IConfigurationBuilder
    {
        ServiceDeskInfo Build();
    }
}
