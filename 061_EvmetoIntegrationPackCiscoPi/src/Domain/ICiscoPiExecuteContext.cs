/*
 * Gives execution code access to the ICiscoPiService instance.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Service;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public interface ICiscoPiExecuteContext
    {
        ICiscoPiService Service { get; }
    }
}
