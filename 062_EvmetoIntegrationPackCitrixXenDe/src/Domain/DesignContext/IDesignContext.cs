/*
 * Contract with a parameterless Design step and a Redesign step that takes an Orchestrator
 * IRedesignRequest.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public interface IDesignContext
    {
        void Design();
        void Redesign(IRedesignRequest request);
    }
}
