using Evmeto.IntegrationPack.SolarWinds.Command;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Activities
{
	/// <summary>
	/// Runs the "Add Poller" command; filters are shown in the designer, unlike the alert
	/// activities.
	/// </summary>
	[Activity(@"Add Poller", ShowFilters = true)]
	public class AddPoller : ActivityBase
	{
		protected override void Design(IDesignContext ctx)
		{
			// Design and run each build a new command from the same name.
			CommandFactory.CreateCommand("Add Poller").Design(ctx);
		}

		protected override void Execute(IExecuteContext ctx)
		{
			CommandFactory.CreateCommand("Add Poller").Execute(ctx);
		}
	}
}
