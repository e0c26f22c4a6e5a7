/*
 * Implements a polling activity that waits for new Nagios XI log entries and publishes them. Each
 * pass takes the window start from the processor and sleeps for the monitor interval. It then
 * queries entries up to the current time through GetLogEntriesCmd's filter builder.
 * MonitorLogEntriesProcessor drops entries already reported; there is no host or service group
 * filtering.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.Orchestrator.Design.Replacements;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime;
using static Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime.DesignTimeNames;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
	public class MonitorLogEntriesCmd : MonitorCmdBase
	{
		protected override void DoDesign(IDesignContext ctx)
		{
			base.DoDesign(ctx);

			ctx.DesignOutput(LogEntryCountOut)
				.AsNumber();

			ctx.DesignCorrelatedOutputs(typeof (NagiosLogEntry));

			ctx.DesignFilter(InstanceIDFilter)
				.WithRelations(FilterRelations.Numeric);

			ctx.DesignFilter(EntryTimeFilter)
				.WithRelations(FilterRelations.Numeric);

			ctx.DesignFilter(EntryTypeFilter)
				.WithRelations(FilterRelations.Numeric)
				.WithListBrowser(NagiosLogEntry.LogEntryTypeOptions);

			ctx.DesignFilter(EntryDetailsFilter)
				.WithRelations(FilterRelations.StringInclude);
		}

		protected override IPublisher DoExecute(IExecuteContext ctx)
		{
			// This is false on the processor's first run, so only that first poll lets service
			// errors end the activity.
			var handleServiceEx = _monitorProcessor.Started();

			var lagTol = TimeSpan.FromMinutes(GetLagToleranceMinutes(ctx));

			DateTime startTime;
			ICollection<NagiosLogEntry> logEntries;
			DateTime endTime;
			ICollection<NagiosLogEntry> monitoredResults;

			while (true)
			{
				startTime = _monitorProcessor.NextStartTime;
				Thread.Sleep(ctx[MonitorInterval].AsInt32()*1000);

				// endTime is assigned inside the argument list, after the sleep and before the
				// query.
				logEntries = GetLogEntries(startTime, endTime = DateTime.Now, ctx, handleServiceEx);

				if (handleServiceEx == false)
				{
					handleServiceEx = true;
				}

				if (logEntries.Count == 0)
				{
					continue;
				}

				// Both restriction sets are null, so only already reported entries are removed and
				// the host and service mappings are never used.
				monitoredResults = _monitorProcessor.ProcessResults(logEntries, null, null, lagTol);

				// If every entry was already reported, the loop keeps polling from the unchanged
				// start time.
				if (monitoredResults.Count > 0)
				{
					break;
				}
			}

			return new GetLogEntriesCmd.LogEntriesPublisher(monitoredResults, startTime.ToString(DateTimeFormat), endTime.ToString(DateTimeFormat));
		}

		private ICollection<NagiosLogEntry> GetLogEntries(DateTime startTime, DateTime endTime, IExecuteContext ctx, bool handleServiceEx)
		{
			var filterBuilder = new GetLogEntriesCmd.GetLogEntriesFilterBuilder(ctx.ActivityFilters, startTime, endTime);

			try
			{
				return ctx.Service.GetLogEntries(filterBuilder);
			}
			catch (NagiosServiceException ex)
			{
				if (!handleServiceEx)
				{
					throw;
				}

				HandleServiceEx(ctx, ex);
				return new List<NagiosLogEntry>();
			}
		}

		private readonly MonitorLogEntriesProcessor _monitorProcessor = new MonitorLogEntriesProcessor();
	}

	/// <summary>
	/// Log entries carry no host or service here; entry_time alone drives the window and the
	/// pruning of reported records.
	/// </summary>
	public class MonitorLogEntriesProcessor : MonitorProcessor<NagiosLogEntry>
	{
		protected override DateTime RecordTime(NagiosLogEntry rec) => rec.entry_time;
		protected override string RecordHostName(NagiosLogEntry rec) => null;
		protected override string RecordServiceName(NagiosLogEntry rec) => null;
		protected override bool RecordHasServiceName(NagiosLogEntry rec) => false;
	}
}
