/*
 * Design-time context that adds the vROps service to the shared design helpers, including the
 * filter designer from VropsDesignContextBase. ActivityBase passes null as the redesign request on
 * first design and the actual request on redesign.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public class DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, IVropsService service) : VropsDesignContextBase(designer, redesignRequest), IDesignContext
    {
        public IVropsService Service { get; } = service;
    }
}
