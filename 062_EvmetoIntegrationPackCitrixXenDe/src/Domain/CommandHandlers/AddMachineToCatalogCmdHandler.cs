/*
 * Adds a hosted machine to a machine catalog and publishes the new machine's UID and name.
 * Validate requires four command properties. ResolveInputs then turns the catalog UID text and the
 * hypervisor connection name into numeric UIDs stored in two properties. ExecuteCommand passes
 * those UIDs, with the raw machine name and hosted ID, to AddMachineToCatalog and wraps the
 * returned object in a MachineInfoPublisher.
 */
using System.Management.Automation;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class AddMachineToCatalogCmdHandler : CmdHandlerBase
    {
        public AddMachineToCatalogCmdHandler(IPsGateway psGateway, IActivityLogger logger)
            : base(psGateway, logger)
        {
        }

        /// <summary>
        /// Both UIDs are set only during ResolveInputs; if ExecuteCommand runs first they stay 0,
        /// the int default.
        /// </summary>
        protected int CatalogUid { get; private set; }
        protected int HypervisorConnectionUid { get; private set; }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Machine Name");
            ValidateRequiredProperty(command, "Hosted Machine ID");
            ValidateRequiredProperty(command, "Machine Catalog UID");
            ValidateRequiredProperty(command, "Hypervisor Connection Name");
        }

        public override void ResolveInputs(ActivityCommand command)
        {
            base.ResolveInputs(command);

            // Each resolver call fills one property, and both must be filled before ExecuteCommand
            // reads them.
            ResolveCatalog(command);
            ResolveHypervisor(command);
        }

        private void ResolveHypervisor(ActivityCommand command)
        {
            var hypervisorConnName = command.GetPropertyValue<string>("Hypervisor Connection Name");
            ResolveHypervisor(hypervisorConnName);
        }

        private void ResolveHypervisor(string hypervisorConnName)
        {
            var resolver = new HypervisorConnectionResolver(XenDesktop);
            // Only the connection name is given, with an empty first argument; the numeric UID is
            // read back from the resolver afterwards.
            resolver.ResolveHypervisorConnection(string.Empty, hypervisorConnName);
            HypervisorConnectionUid = resolver.HypervisorConnectionUid;
        }

        private void ResolveCatalog(ActivityCommand command)
        {
            var catalogUid = command.GetPropertyValue<string>("Machine Catalog UID");
            ResolveCatalog(catalogUid);
        }

        private void ResolveCatalog(string catalogUid)
        {
            var catalogResolver = new CatalogResolver(XenDesktop);
            // The UID text goes as the first argument with an empty second one, and the resolver
            // reports back the numeric UID.
            catalogResolver.ResolveCatalog(catalogUid, string.Empty);
            CatalogUid = catalogResolver.CatalogUid;
        }

        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            var machineName = command.GetPropertyValue<string>("Machine Name");
            var machineHostedId = command.GetPropertyValue<string>("Hosted Machine ID");

            // Machine name and hosted ID go as the user typed them, while catalog and connection
            // go as resolved UIDs.
            var result = XenDesktop.AddMachineToCatalog(machineName, machineHostedId, CatalogUid, HypervisorConnectionUid);
            return new MachineInfoPublisher(result);
        }
    }
}
