/*
 * Schedules a downtime on a host, a service, or the hosts or services of a host group or service
 * group. Design redesigns on "Downtime Scope" to show only the name inputs that scope needs, and
 * on "Downtime Type" to add duration inputs for flexible downtime. Start and end default to now
 * and two hours later. Execute picks the command and filter key from the scope, then adds the
 * comment, trigger, reformatted times, fixed flag and any duration before sending the command. It
 * publishes the scope, all four names (empty when not entered) and the times as entered. Validate
 * requires the inputs that apply to the chosen scope and type.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Type = Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.NagiosScheduledDowntime.Type;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    /// <summary>
    /// Schedule a downtime for a host or a service
    /// </summary>
    public class ScheduleDowntimeCmd : ActivityCmdBase
    {
        /// <summary>
        /// The default start is local now in sortable form to the second.
        /// </summary>
        protected string StartTimeDefault { get { return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"); } }
        /// <summary>
        /// The end default adds two hours to now, so a start of 10:15:00 gives 12:15:00; after
        /// 22:00 it rolls into the next day.
        /// </summary>
        protected string EndTimeDefault { get { return (DateTime.Now + new TimeSpan(0, 2, 0, 0)).ToString("yyyy-MM-ddTHH:mm:ss"); } }
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Downtime Scope")
                .AsType<DowntimeScope>()
                .WithEnumBrowser(typeof(DowntimeScope))
                .WithDefaultValue(DowntimeScope.HOST)
                .WithRedesign();
            ctx.DesignOutput("Downtime Scope").AsString();

            // Until a scope is chosen, the design assumes HOST.
            var scope = ctx.ContainsInput("Downtime Scope") ? ctx["Downtime Scope"].AsType<DowntimeScope>() : DowntimeScope.HOST;

            switch (scope)
            {
                case DowntimeScope.HOST:
                    ctx.DesignInput("Host Name").AsString();
                    ctx.DesignOutput("Host Name").AsString();
                    break;
                case DowntimeScope.SERVICE:
                    ctx.DesignInput("Host Name").AsString();
                    ctx.DesignInput("Service Name").AsString();
                    ctx.DesignOutput("Host Name").AsString();
                    ctx.DesignOutput("Service Name").AsString();
                    break;
                // Both host-group scopes take one group name; the command chosen at execution
                // decides whether hosts or services are affected.
                case DowntimeScope.HOSTGROUP_HOST:
                case DowntimeScope.HOSTGROUP_SERVICE:
                    ctx.DesignInput("Host Group Name").AsString();
                    ctx.DesignOutput("Host Group Name").AsString();
                    break;
                case DowntimeScope.SERVICEGROUP_HOST:
                case DowntimeScope.SERVICEGROUP_SERVICE:
                    ctx.DesignInput("Service Group Name").AsString();
                    ctx.DesignOutput("Service Group Name").AsString();
                    break;
                default:
                    throw ExceptionFactory.InvalidDowntimeScope(scope);
            }

            ctx.DesignInput("Comment").AsString();
            ctx.DesignInput("Start Time").AsString().WithDefaultValue(StartTimeDefault).WithDateTimeBrowser();
            ctx.DesignInput("End Time").AsString().WithDefaultValue(EndTimeDefault).WithDateTimeBrowser();

            ctx.DesignInput("Downtime Type")
                .AsType<Type>()
                .WithEnumBrowser(typeof(Type))
                .WithDefaultValue(Type.FIXED)
                .WithRedesign();

            // Until a type is chosen, the design assumes FIXED, which needs no duration inputs.
            var downTime = ctx.ContainsInput("Downtime Type") ? ctx["Downtime Type"].AsType<Type>() : Type.FIXED;

            switch (downTime)
            {
                case Type.FIXED:
                    break;
                // Flexible downtime adds a duration that defaults to 2 hours 0 minutes.
                case Type.FLEXIBLE:
                    ctx.DesignInput("Duration Hours").AsInt32().WithDefaultValue(2);
                    ctx.DesignInput("Duration Minutes").AsInt32().WithDefaultValue(0);
                    break;
                default:
                    throw ExceptionFactory.InvalidDowntimeType(downTime);
            }

            // The trigger is an optional integer.
            ctx.DesignInput("Triggered By").AsInt32().NotRequired();
            if (ctx.ContainsInput("Triggered By"))
            {
                ctx.DesignInput("Triggered By").AsInt32();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var scope = ctx["Downtime Scope"].As<DowntimeScope>();
            // Inputs that the current scope does not design become empty strings, so the name
            // dictionary always has all four keys.
            var hostName = ctx.ContainsInput("Host Name") ? ctx["Host Name"].AsString() : string.Empty;
            var hostGroupName = ctx.ContainsInput("Host Group Name") ? ctx["Host Group Name"].AsString() : string.Empty;
            var serviceName = ctx.ContainsInput("Service Name") ? ctx["Service Name"].AsString() : string.Empty;
            var serviceGroupName = ctx.ContainsInput("Service Group Name") ? ctx["Service Group Name"].AsString() : string.Empty;
            var downTime = ctx["Downtime Type"].As<Type>();

            var filter = new FilterBuilderCmdCgi();
            // Every listed scope overwrites this initial command.
            var command = NagiosCommand.SCHEDULE_HOST_DOWNTIME;

            switch (scope)
            {
                case DowntimeScope.HOST:
                    command = NagiosCommand.SCHEDULE_HOST_DOWNTIME;
                    // The filter key is "host", "hostgroup" or "servicegroup" depending on the
                    // scope, and a service scope also sets "service".
                    filter.AddFilter("host", hostName);
                    break;
                case DowntimeScope.SERVICE:
                    command = NagiosCommand.SCHEDULE_SVC_DOWNTIME;
                    filter.AddFilter("host", hostName);
                    filter.AddFilter("service", serviceName);
                    break;
                case DowntimeScope.HOSTGROUP_HOST:
                    command = NagiosCommand.SCHEDULE_HOSTGROUP_HOST_DOWNTIME;
                    filter.AddFilter("hostgroup", hostGroupName);
                    break;
                case DowntimeScope.HOSTGROUP_SERVICE:
                    command = NagiosCommand.SCHEDULE_HOSTGROUP_SVC_DOWNTIME;
                    filter.AddFilter("hostgroup", hostGroupName);
                    break;
                case DowntimeScope.SERVICEGROUP_HOST:
                    command = NagiosCommand.SCHEDULE_SERVICEGROUP_HOST_DOWNTIME;
                    filter.AddFilter("servicegroup", serviceGroupName);
                    break;
                case DowntimeScope.SERVICEGROUP_SERVICE:
                    command = NagiosCommand.SCHEDULE_SERVICEGROUP_SVC_DOWNTIME;
                    filter.AddFilter("servicegroup", serviceGroupName);
                    break;
            }

            filter.AddFilter("com_data", ctx["Comment"].AsString());
            // When no trigger is given, 0 is sent.
            filter.AddFilter("trigger", ctx.ContainsInput("Triggered By") ? ctx["Triggered By"].AsInt32() : 0);
            // The entered times are parsed as DateTime and re-sent as month-day-year with 24-hour
            // time, so input in the default sortable form is reformatted before sending.
            filter.AddFilter("start_time", ctx["Start Time"].AsDateTime().ToString("MM-dd-yyyy HH:mm:ss"));
            filter.AddFilter("end_time", ctx["End Time"].AsDateTime().ToString("MM-dd-yyyy HH:mm:ss"));
            // The fixed flag is 1 for FIXED downtime and 0 for FLEXIBLE.
            filter.AddFilter("fixed", downTime == Type.FIXED ? 1 : 0);

            // Hours and minutes are sent only for flexible downtime, where they set its duration.
            if (downTime == Type.FLEXIBLE)
            {
                filter.AddFilter("hours", ctx["Duration Hours"].AsInt32());
                filter.AddFilter("minutes", ctx["Duration Minutes"].AsInt32());
            }

            ctx.Service.ExecuteCommand(command, filter);

            // The keys must match the lookups in ScheduledDowntimePublisher.Publish, which indexes
            // all four directly.
            var names = new Dictionary<string, string>
            {
                {"Host Name", hostName},
                {"Host Group Name", hostGroupName},
                {"Service Name", serviceName},
                {"Service Group Name", serviceGroupName}
            };

            // The publisher gets the original start and end strings, not the reformatted ones sent
            // in the command.
            return new ScheduledDowntimePublisher(scope, names, ctx["Start Time"].AsString(),
                ctx["End Time"].AsString());
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The scope and type read here choose which inputs are required.
            var downtimeScope = ctx["Downtime Scope"].As<DowntimeScope>();
            var downtimeType = ctx["Downtime Type"].As<Type>();

            switch (downtimeScope)
            {
                case DowntimeScope.HOST:
                    ValidateRequiredInput("Host Name", ctx);
                    break;
                case DowntimeScope.SERVICE:
                    ValidateRequiredInput("Service Name", ctx);
                    break;
                case DowntimeScope.HOSTGROUP_HOST:
                case DowntimeScope.HOSTGROUP_SERVICE:
                    ValidateRequiredInput("Host Group Name", ctx);
                    break;
                case DowntimeScope.SERVICEGROUP_HOST:
                case DowntimeScope.SERVICEGROUP_SERVICE:
                    ValidateRequiredInput("Service Group Name", ctx);
                    break;
            }

            ValidateRequiredInput("Comment", ctx);
            ValidateRequiredInput("Start Time", ctx);
            ValidateRequiredInput("End Time", ctx);

            // Fixed downtime ends validation here; only flexible downtime requires the duration
            // inputs.
            if (downtimeType != Type.FLEXIBLE) return;

            ValidateRequiredInput("Duration Hours", ctx);
            ValidateRequiredInput("Duration Minutes", ctx);
        }

        /// <summary>
        /// Publishes every name output, including those unused by the scope, which hold empty
        /// strings; the scope is passed as the enum value.
        /// </summary>
        private class ScheduledDowntimePublisher : IPublisher
        {
            private readonly string _endTime;
            private readonly IDictionary<string, string> _names;
            private readonly DowntimeScope _scope;
            private readonly string _startTime;

            public ScheduledDowntimePublisher(DowntimeScope scope, IDictionary<string, string> names, string startTime,
                string endTime)
            {
                _scope = scope;
                _names = names;
                _startTime = startTime;
                _endTime = endTime;
            }

            public void Publish(IActivityResponse response)
            {
                response.Publish("Downtime Scope", _scope);
                response.Publish("Host Name", _names["Host Name"]);
                response.Publish("Host Group Name", _names["Host Group Name"]);
                response.Publish("Service Name", _names["Service Name"]);
                response.Publish("Service Group Name", _names["Service Group Name"]);
                response.Publish("Start Time", _startTime);
                response.Publish("End Time", _endTime);
            }
        }
    }
}
