/*
 * DesignContext adds nothing to the base design context. DesignContextPowerCli also loads an
 * IpConfig from the given configuration file path at construction, so it is available to design
 * code before any input is declared.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public interface IDesignContext : IDesignContextBase
    {
    }

    public class DesignContext : DesignContextBase, IDesignContext
    {
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest) : base(designer,
            redesignRequest)
        {
        }
    }

    public interface IDesignContextPowerCli : IDesignContextBase
    {
        IpConfig IpConfig { get; }
    }

    public class DesignContextPowerCli : DesignContextBase, IDesignContextPowerCli
    {
        public DesignContextPowerCli(IActivityDesigner designer, IRedesignRequest redesignRequest, string configFilePath) : base(
            designer, redesignRequest)
        {
            IpConfig = IpConfig.Create(configFilePath);
        }

        public IpConfig IpConfig { get; }
    }
}
