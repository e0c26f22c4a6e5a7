/*
 * Implements the Get Log Entries activity, with start and end time inputs, a count, NagiosLogEntry
 * fields and three filters. DoExecute parses both times as DateTime for GetLogEntriesFilterBuilder
 * and fetches entries with ctx.Service.GetLogEntries. It then passes the original time strings to
 * LogEntriesPublisher, which echoes them. The builder sends the range as starttime and endtime and
 * maps Entry Type to logentry_type; every other filter name resolves through NagiosLogEntry.
 */
using System;
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.SystemCenter.Orchestrator.Integration.Paradigm;
using static Microsoft.SystemCenter.Orchestrator.Integration.Paradigm.SupportedRelations;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class GetLogEntriesCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Start Time").AsString().WithDefaultValue(StartTimeDefault).WithDateTimeBrowser();
            ctx.DesignInput("End Time").AsString().WithDefaultValue(EndTimeDefault).WithDateTimeBrowser();

            ctx.DesignOutput("Start Time").AsDateTime();
            ctx.DesignOutput("End Time").AsDateTime();
            ctx.DesignOutput("Log Entry Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(NagiosLogEntry));

            ctx.DesignFilter("Instance ID").WithRelations(Supported_Text_Relations);
            // Entry Type values come from NagiosLogEntry.LogEntryTypeOptions. GetInternalType
            // types them with the NagiosLogEntryBase.LogEntryType enum.
            ctx.DesignFilter("Entry Type")
                .WithRelations(Supported_Text_Relations)
                .WithListBrowser(NagiosLogEntry.LogEntryTypeOptions);
            ctx.DesignFilter("Entry Details").WithRelations(Supported_Text_And_Wildcard_Relations);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var startTimeInput = ctx["Start Time"];
            var endTimeInput = ctx["End Time"];

            var filter = new GetLogEntriesFilterBuilder(ctx.ActivityFilters, startTimeInput.AsDateTime(), endTimeInput.AsDateTime());
            var logEntries = ctx.Service.GetLogEntries(filter);
            
            return new LogEntriesPublisher(logEntries, startTimeInput.AsString(), endTimeInput.AsString());
        }

        /// <summary>
        /// Both time inputs are required because DoExecute converts each of them with AsDateTime.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Start Time", ctx);
            ValidateRequiredInput("End Time", ctx);
        }

        public class LogEntriesPublisher : IPublisher
        {
            private readonly ICollection<NagiosLogEntry> _logEntries;
            private readonly string _endTime;
            private readonly string _startTime;

            public LogEntriesPublisher(ICollection<NagiosLogEntry> logEntries, string startTime, string endTime)
            {
                _logEntries = logEntries;
                _startTime = startTime;
                _endTime = endTime;
            }

            public void Publish(IActivityResponse response)
            {
                // Log Entry Count is the count PublishRange returns through WithFiltering, not
                // _logEntries.Count directly.
                var logEntryCount = response.WithFiltering().PublishRange(_logEntries);

                response.Publish("Log Entry Count", logEntryCount);
                response.Publish("Start Time", _startTime);
                response.Publish("End Time", _endTime);
            }
        }
        
        public class GetLogEntriesFilterBuilder : FilterBuilderRestApi
        {
            /// <summary>
            /// Unlike the alerts builder, this one adds no default logentry_type restriction. With
            /// no Entry Type filter, the query carries only the time range and the user's other
            /// filters.
            /// </summary>
            public GetLogEntriesFilterBuilder(IEnumerable<IFilterCriteria> activityFilters, DateTime startTime, DateTime endTime) : base(activityFilters)
            {
                AddFilter("starttime", "", startTime.ToUnixTime());
                AddFilter("endtime", "", endTime.ToUnixTime());
            }

            protected override string GetInternalName(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Entry Type")
                {
                    return "logentry_type";
                }

                return ActivityData.GetInternalName<NagiosLogEntry>(filterCriteria.Name);
            }

            /// <summary>
            /// Entry Type uses the enum declared on NagiosLogEntryBase rather than a property type
            /// looked up on NagiosLogEntry.
            /// </summary>
            protected override Type GetInternalType(IFilterCriteria filterCriteria)
            {
                if (filterCriteria.Name == "Entry Type")
                {
                    return typeof(NagiosLogEntryBase.LogEntryType);
                }
                
                return ActivityData.GetPropertyType<NagiosLogEntry>(filterCriteria.Name);
            }

        }
    }
    
}
