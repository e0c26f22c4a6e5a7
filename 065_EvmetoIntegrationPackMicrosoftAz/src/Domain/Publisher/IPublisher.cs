/*
 * Publish takes an activity response and a filter collection, the same types that IExecuteContext
 * and IInputContext expose.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response, IFilterCollection filters);
    }
}
