/*
 * Defines the Orchestrator design surface for removing a machine. Both Design and Redesign run the
 * same input and output steps, and Redesign also passes the request so that current input values
 * can be read. A desktop group input appears only when the target is Group.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class RemoveMachineDesignContext : DesignContext
    {
        public RemoveMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway)
            : base(designer, adminAddress, psGateway)
        { }

        public override void Design()
        {
            DesignInputs(null);
            DesignOutputs();
        }

        public override void Redesign(IRedesignRequest request)
        {
            DesignInputs(request);
            DesignOutputs();
        }

        /// <summary>
        /// A missing or empty target counts as Group. For example, Group or blank gives
        /// MachineName, RemoveMachineTarget and DesktopGroupUid, while any other target gives only
        /// the first two.
        /// </summary>
        private void DesignInputs(IRedesignRequest request = null)
        {
            DesignMachine(request);
            DesignTarget(request);

            var target = GetInputValueAsString(DisplayNames.RemoveMachineTarget, request);

            if (string.IsNullOrEmpty(target))
            {
                target = Options.MachineTarget.Group;
            }

            if (target == Options.MachineTarget.Group)
            {
                DesignStringInput(DisplayNames.DesktopGroupUid, request);
            }
        }

        private void DesignTarget(IRedesignRequest request)
        {
            // The target defaults to Group and is the only input flagged WithRedesign, because its
            // value decides whether the group input is shown.
            DesignStringInput(DisplayNames.RemoveMachineTarget, Options.MachineTarget.Group, request)
                .WithListBrowser(Options.MachineTarget.List).WithRedesign();
        }

        private void DesignMachine(IRedesignRequest request)
        {
            DesignStringInput(DisplayNames.MachineName, request);
        }

        private void DesignOutputs()
        {
            // Machine name and machine identifier are published without a type or a filter.
            Designer.AddOutput(DisplayNames.MachineName);
            Designer.AddOutput(DisplayNames.MachineUid);
        }
    }
}
