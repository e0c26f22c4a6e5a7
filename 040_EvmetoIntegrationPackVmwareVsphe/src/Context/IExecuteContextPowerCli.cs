/*
 * ExecuteContext is built without a vSphere service and receives one later through Initialize,
 * which also builds the VM and object domains on top of that same service. Until Initialize runs,
 * Service, VmDomain and VsphereObjectDomain are null. ExecuteContextPowerCli instead carries a
 * PowerShell gateway and an IpConfig loaded from a file at construction. Its two connection-info
 * properties stay null until they are assigned.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public class ExecuteContext : ExecuteContextBase, IExecuteContext
    {
        private IVsphereService _service;
        private IVmDomain _vmDomain;
        private IVsphereObjectDomain _vsphereObjectDomain;

        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger) : base(activityRequest, activityResponse, logger)
        {
        }

        /// <summary>
        /// Calling this again replaces all three references together, so the domains always use the
        /// same service instance as Service.
        /// </summary>
        public void Initialize(IVsphereService service)
        {
            _service = service;
            _vmDomain = new VmDomain(service);
            _vsphereObjectDomain = new VsphereObjectDomain(service);
        }

        public IVsphereService Service => _service;
        public IVmDomain VmDomain => _vmDomain;
        public IVsphereObjectDomain VsphereObjectDomain => _vsphereObjectDomain;
    }


    public interface IExecuteContextPowerCli : IExecuteContextBase
    {
        IPsGateway PsGateway { get; }
        IpConfig IpConfig { get; }
        VsphereConnectionInfo VsphereConnectionInfo { get; set; }
        VropsConnectionInfo VropsConnectionInfo { get; set; }
    }

    public class ExecuteContextPowerCli : ExecuteContextBase, IExecuteContextPowerCli
    {
        public ExecuteContextPowerCli(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger, IPsGateway psGateway, string configFilePath) : base(
            activityRequest, activityResponse, logger)
        {
            PsGateway = psGateway;
            IpConfig = IpConfig.Create(configFilePath);
        }

        public IPsGateway PsGateway { get; }
        public IpConfig IpConfig { get; }
        /// <summary>
        /// Settable after construction and null until assigned.
        /// </summary>
        public VsphereConnectionInfo VsphereConnectionInfo { get; set; }
        public VropsConnectionInfo VropsConnectionInfo { get; set; }
    }
}
