/*
 * Runs an activity command by looking up a handler factory keyed by the command's name. The
 * handler is then driven through validate, resolve inputs and execute, and the result is published
 * to the activity response. Most factories ignore the command. User assignment and add-machine
 * read a target property from it and pick among several handler types by joining the command name
 * with that target. Every handler receives the same gateway and a logger bound to the response.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface
{
	public class ExecuteContext
	{
		/// <summary>
		/// Factories return object, so the result is cast in CreateHandler. Start, Restart and
		/// Shutdown share one handler type.
		/// </summary>
		private static readonly Dictionary<string, Func<IPsGateway, IActivityLogger, ActivityCommand, object>> CommandHandlers
			= new Dictionary<string, Func<IPsGateway, IActivityLogger, ActivityCommand, object>>
			{
				{ "Get Desktop Group", (x, y, z) => new GetDesktopGroupCmdHandler(x, y) },
				{ "Get Machine", (x, y, z) => new GetMachineCmdHandler(x, y) },
				{ "Get Machine Catalog", (x, y, z) => new GetMachineCatalogCmdHandler(x, y) },
				{ "Get Session", (x, y, z) => new GetSessionCmdHandler(x, y) },
				{ "Stop Session", (x, y, z) => new StopSessionCmdHandler(x, y) },
				{ "Set Maintenance Mode", (x, y, z) => new SetMaintenanceModeCmdHandler(x, y) },
				{ "Assign User", (x, y, z) => CreateUserAssignmentCmdHandler(x,y,z) },
				{ "Remove User", (x, y, z) => CreateUserAssignmentCmdHandler(x, y, z) },
				{ "Add Machine", (x, y, z) => CreateAddMachineCmdHandler(x, y, z) },
				{ "Remove Machine", (x, y, z) => new RemoveMachineCmdHandler(x, y) },
				{ "Run PowerShell Script", (x, y, z) => new RunPowerShellScriptCmdHandler(x, y) },
				{ "Start Machine", (x, y, z) => new MachinePowerActionCmdHandler(x, y) },
				{ "Restart Machine", (x, y, z) => new MachinePowerActionCmdHandler(x, y) },
				{ "Shutdown Machine", (x, y, z) => new MachinePowerActionCmdHandler(x, y) }
			};

		private const string LoggerName = "XenDesktop";

		private readonly IPsGateway _psGateway;
		private readonly IActivityResponse _activityResponse;
		private readonly IActivityLogger _logger;

		public ExecuteContext(IPsGateway psGateway, IActivityResponse activityResponse)
		{
			_activityResponse = activityResponse;
			// Must follow the response assignment, since CreateLogger passes _activityResponse to
			// the logger.
			_logger = CreateLogger();
			_psGateway = psGateway;
		}

		public void Execute(ActivityCommand command)
		{
			var handler = CreateHandler(command);

			// Runs in this order: checks, input resolution, then execution, whose result publishes
			// itself to the response.
			handler.Validate(command);
			handler.ResolveInputs(command);
			handler.ExecuteCommand(command).Publish(_activityResponse);
		}

		private IActivityCommandHandler CreateHandler(ActivityCommand command)
		{
			Func<IPsGateway, IActivityLogger, ActivityCommand, object> handler;

			if (CommandHandlers.TryGetValue(command.Name, out handler))
			{
				// A factory result that does not implement IActivityCommandHandler fails this cast
				// with InvalidCastException.
				return (IActivityCommandHandler)handler(_psGateway, _logger, command);
			}

			// Names are matched case-sensitively by the default dictionary comparer. Any name not
			// in the table ends here.
			throw ExceptionFactory.CommandNotSupportedException(command.Name);
		}

		private IActivityLogger CreateLogger() => new ActivityLogger(LoggerName, _activityResponse);

		private static IActivityCommandHandler CreateUserAssignmentCmdHandler(IPsGateway psGateway, IActivityLogger logger, ActivityCommand command)
		{
			var assignTo = command.GetPropertyValue<string>("Assign User To");
			var removeFrom = command.GetPropertyValue<string>("Remove User From");
			// A non-empty assign target wins; otherwise the remove target is used, even if it is
			// empty or null.
			var target = !string.IsNullOrEmpty(assignTo) ? assignTo : removeFrom;

			// Keys join name and target with no separator. For example, "Assign User" plus
			// "Machine" gives "Assign UserMachine".
			switch (command.Name + target)
			{
				case "Assign UserMachine":
					return new AssignUserToMachineCmdHandler(psGateway, logger);
				case "Assign UserPrivate (Static) Desktop":
					return new AssignUserToPrivateDesktopCmdHandler(psGateway, logger);
				case "Assign UserShared (Random) Group":
					return new AssignUserToSharedGroupCmdHandler(psGateway, logger);
				case "Remove UserMachine":
					return new RemoveUserFromMachineCmdHandler(psGateway, logger);
				case "Remove UserPrivate (Static) Desktop":
					return new RemoveUserFromPrivateDesktopCmdHandler(psGateway, logger);
				case "Remove UserShared (Random) Group":
					return new RemoveUserFromSharedGroupCmdHandler(psGateway, logger);
				default:
					// Also reached when the target is missing, because the name alone matches no
					// case.
					throw ExceptionFactory.InvalidTargetException(target, command.Name);
			}
		}

		private static IActivityCommandHandler CreateAddMachineCmdHandler(IPsGateway psGateway, IActivityLogger logger, ActivityCommand command)
		{
			var addTo = command.GetPropertyValue<string>("Add Machine To");

			// For example, "Add Machine" plus "Machine Catalog" gives "Add MachineMachine
			// Catalog", which selects the catalog handler.
			switch (command.Name + addTo)
			{
				case "Add MachineDesktop (Delivery) Group":
					return new AddMachineToGroupCmdHandler(psGateway, logger);
				case "Add MachineMachine Catalog":
					return new AddMachineToCatalogCmdHandler(psGateway, logger);
				default:
					throw ExceptionFactory.InvalidTargetException(addTo, command.Name);
			}
		}
	}
}
