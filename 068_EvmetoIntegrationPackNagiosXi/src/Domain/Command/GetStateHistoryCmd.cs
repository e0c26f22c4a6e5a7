/*
 * Defines an Orchestrator activity that fetches Nagios XI state history for a time window. At
 * design time it declares two string time inputs, time and count outputs, and correlated outputs
 * shaped like NagiosStateEntry. At run time DoExecute parses both inputs to DateTime and passes
 * them, with the activity filters, to GetStateHistoryFilterBuilder. The builder rejects an
 * inverted window and maps filter names and values to REST parameters. The service results then go
 * to StateHistoryPublisher along with the raw input strings.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Evmeto.IntegrationPack.NagiosXi.Activities.Orchestrator.Design.Replacements;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime;
using static Evmeto.IntegrationPack.NagiosXi.Domain.Command.DesignTime.DesignTimeNames;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
	public class GetStateHistoryCmd : ActivityCmdBase
	{
		protected override void DoDesign(IDesignContext ctx)
		{
			ctx.DesignInput(StartTime)
				.AsString()
				.WithDefaultValue(StartTimeDefault)
				.WithDateTimeBrowser();

			ctx.DesignInput(EndTime)
				.AsString()
				.WithDefaultValue(EndTimeDefault)
				.WithDateTimeBrowser();

			ctx.DesignOutput(StartTimeOut)
				.AsDateTime();

			ctx.DesignOutput(EndTimeOut)
				.AsDateTime();

			ctx.DesignOutput(StateEntryCountOut)
				.AsNumber();

			// Correlated outputs follow the NagiosStateEntry type, matching the records the
			// publisher later passes to PublishRange.
			ctx.DesignCorrelatedOutputs(typeof (NagiosStateEntry));
		}

		protected override IPublisher DoExecute(IExecuteContext ctx)
		{
			var startTime = ctx[StartTime];
			var endTime = ctx[EndTime];

			// The filter builder gets the parsed DateTime values, but the unparsed strings are
			// kept for publishing, so StartTimeOut and EndTimeOut echo the inputs as entered.
			var filterBuilder = new GetStateHistoryFilterBuilder(ctx.ActivityFilters, startTime.AsDateTime(), endTime.AsDateTime());
			var stateHistory = ctx.Service.GetStateHistory(filterBuilder);
			return new StateHistoryPublisher(stateHistory, startTime.AsString(), endTime.AsString());
		}

		/// <summary>
		/// Only the presence of both inputs is checked here; their order is enforced later, when
		/// DoExecute constructs the filter builder.
		/// </summary>
		protected override void Validate(IExecuteContext ctx)
		{
			ValidateRequiredInput(StartTime, ctx);
			ValidateRequiredInput(EndTime, ctx);
		}

		public class GetStateHistoryFilterBuilder : FilterBuilderRestApi
		{
			public GetStateHistoryFilterBuilder(IEnumerable<IFilterCriteria> activityFilters, DateTime startTime, DateTime endTime) : base(activityFilters)
			{
				// Equal start and end times pass; only a start strictly after the end throws.
				if (startTime > endTime)
				{
					throw ExceptionFactory.InvalidTimeInterval();
				}
                // Both bounds are sent as Unix timestamps under fixed parameter names with an
                // empty relation string.
                AddFilter("starttime", string.Empty, startTime.ToUnixTime());
                AddFilter("endtime", string.Empty, endTime.ToUnixTime());
			}

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                // Five filter names map to fixed REST parameter names; any other name is resolved
                // through NagiosStateEntry's property mapping.
                switch (filterCriteria.Name)
				{
					case ObjectTypeFilter:
						return "objecttype_id";

					case StateTypeFilter:
						return "state_type";

					case StateFilter:
						return "state";

                    case LastStateFilter:
						return "last_state";

                    case LastHardStateFilter:
						return "last_hard_state";

					default:
                        return ActivityData.GetInternalName<NagiosStateEntry>(filterCriteria.Name);
				}
            }

            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                switch (filterCriteria.Name)
                {
                    case ObjectTypeFilter:
                        return typeof (ObjectType);

                    case StateTypeFilter:
                        return typeof (StateType);

                    case StateFilter:
                    // The three state filters share one enum type, so they accept the same set of
                    // values.
                    case LastStateFilter:
                    case LastHardStateFilter:
                        return typeof (NagiosStateEntry.State);

                    default:
                        return ActivityData.GetPropertyType<NagiosStateEntry>(filterCriteria.Name);
                }
            }

            protected override string GetInternalValue(IFilterCriteria filterCriteria)
			{
				switch (filterCriteria.Name)
				{
					// State filter values arrive as text and are converted by
					// NagiosStateEntry.GetInternalStateValue; every other filter uses the base
					// conversion.
					case StateFilter:
					case LastStateFilter:
					case LastHardStateFilter:
						return NagiosStateEntry.GetInternalStateValue(filterCriteria.Value.AsString());

					default:
						return base.GetInternalValue(filterCriteria);
				}
			}
		}

		public class StateHistoryPublisher : IPublisher
		{
			private readonly ICollection<NagiosStateEntry> _stateHistory;
			private readonly string _startTime;
			private readonly string _endTime;

			public StateHistoryPublisher(ICollection<NagiosStateEntry> stateHistory, string startTime, string endTime)
			{
				_stateHistory = stateHistory;
				_startTime = startTime;
				_endTime = endTime;
			}

			public void Publish(IActivityResponse response)
			{
				// The count output comes from PublishRange's return value, not from a separate
				// count of the collection.
				var cnt = response.PublishRange(_stateHistory);

				response.Publish(StateEntryCountOut, cnt);
				response.Publish(StartTimeOut, _startTime);
				response.Publish(EndTimeOut, _endTime);
			}
		}
	}
}
