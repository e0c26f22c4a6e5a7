/*
 * Exposes an Orchestrator activity that hands both design and execution to the command
 * CommandFactory creates for the "Acknowledge Alert" key. ActivityBase supplies the configuration,
 * the service and the context objects that the command receives.
 */
using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
	[Activity(@"Acknowledge Alert", ShowFilters = false)]
	public class AcknowledgeAlert : ActivityBase
	{
		protected override void Design(IDesignContext ctx)
		{
			CommandFactory.CreateCommand("Acknowledge Alert").Design(ctx);
		}

		protected override void Execute(IExecuteContext ctx)
		{
			CommandFactory.CreateCommand("Acknowledge Alert").Execute(ctx);
		}
	}
}
