/*
 * Builds the designer inputs and outputs for the add-machine activity. Design lays out the machine
 * name, a target selector that defaults to "Desktop (Delivery) Group", and that target's group UID
 * input. Redesign rebuilds the shared inputs from the request's values and then picks the
 * target-specific inputs from the selector's current value. In both paths the outputs are added
 * last.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Strings;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
	public class AddMachineDesignContext : DesignContext
	{
		public AddMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) : base(designer, adminAddress, psGateway)
		{
		}

		/// <summary>
		/// On first design no request exists, so inputs are built from defaults: the shared inputs
		/// and the input of the default group target.
		/// </summary>
		public override void Design()
		{
			DesignMachine(null);
			DesignTarget(null);
			DesignAddToGroup(null);

			DesignOutputs();
		}

		private void DesignOutputs()
		{
			Designer.AddOutput("Machine Name");
			Designer.AddOutput("Machine UID");
		}

		public override void Redesign(IRedesignRequest request)
		{
			DesignMachine(request);
			DesignTarget(request);

			// Only the exact text "Machine Catalog" selects the catalog inputs; any other value
			// gets the group input.
			var addTarget = GetInputValueAsString("Add Machine To", request);

			if (addTarget == "Machine Catalog")
			{
				DesignAddToCatalog(request);
			}
			else
			{
				DesignAddToGroup(request);
			}

			DesignOutputs();
		}

		private void DesignAddToGroup(IRedesignRequest request)
		{
			DesignStringInput("Desktop Group UID", request);
		}

		private void DesignAddToCatalog(IRedesignRequest request)
		{
			DesignStringInput("Hosted Machine ID", request);
			DesignStringInput("Machine Catalog UID", request);
			// The browser offers the hypervisor connection names supplied by the base context.
			DesignStringInput("Hypervisor Connection Name", request)
				.WithListBrowser(HypervisorConnectionNames);
		}

		private void DesignTarget(IRedesignRequest request)
		{
			// The default here is the group target, which is why Design adds the group input.
			// WithRedesign ties later changes of this selector to Redesign.
			DesignStringInput("Add Machine To", "Desktop (Delivery) Group", request)
				.WithListBrowser(Options.MachineTarget.List)
				.WithRedesign();
		}

		private void DesignMachine(IRedesignRequest request)
		{
			DesignStringInput("Machine Name", request);
		}
	}
}
