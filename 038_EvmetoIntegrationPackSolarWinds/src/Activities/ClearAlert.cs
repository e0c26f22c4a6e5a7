using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
	/// <summary>
	/// Runs the "Clear Alert" command; the name must match the one CommandFactory knows.
	/// </summary>
	[Activity(@"Clear Alert", ShowFilters = false)]
	public class ClearAlert : ActivityBase
	{
		protected override void Design(IDesignContext ctx)
		{
			// Design and run each build a new command from the same name.
			CommandFactory.CreateCommand("Clear Alert").Design(ctx);
		}

		protected override void Execute(IExecuteContext ctx)
		{
			CommandFactory.CreateCommand("Clear Alert").Execute(ctx);
		}
	}
}
