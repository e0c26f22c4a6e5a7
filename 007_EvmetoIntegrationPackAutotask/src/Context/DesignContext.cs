/*
 * Gives design-time commands the Autotask service and entity metadata alongside the base design
 * context, with the metadata obtained from the service and a config file path when the context is
 * built.
 */
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public class DesignContext : AutotaskDesignContextBase, IDesignContext
    {
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, 
            IAutotaskService service,
            string configFilePath) : base(designer, redesignRequest)
        {
            Service = service;
            Metadata = AutotaskMetadata.Instance(service, configFilePath);
        }

        public IAutotaskService Service { get; }

        public AutotaskMetadata Metadata { get; }
    }
}
