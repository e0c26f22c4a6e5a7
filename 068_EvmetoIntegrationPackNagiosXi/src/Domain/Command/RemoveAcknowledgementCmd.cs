/*
 * Removes a problem acknowledgement from a host or a service, and can optionally confirm the
 * removal. Design redesigns on "Object Type" and "Wait To Complete", adding service fields only
 * for services and a timeout only when waiting. Execute builds a command filter from the names,
 * sends the removal command, then polls the object's status every five seconds until
 * problem_acknowledged is false or the timeout passes. The publisher receives the names and
 * whether the removal was confirmed. Validate requires the host name, plus the service name for
 * services.
 */
using System;
using System.Linq;
using System.Threading;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    /// <summary>
    /// Remove a problem acknowledgement for a host or a service
    /// </summary>
    public class RemoveAcknowledgementCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Object Type")
                .AsType<ObjectType>()
                .WithEnumBrowser(typeof (ObjectType))
                .WithDefaultValue(ObjectType.HOST)
                .WithRedesign();
            ctx.DesignOutput("Object Type").AsString();

            // Before the input has a value, the design falls back to HOST, so the first layout has
            // no service fields.
            var objectType = ctx.ContainsInput("Object Type")
                ? ctx["Object Type"].AsType<ObjectType>()
                : ObjectType.HOST;

            ctx.DesignInput("Host Name").AsString();
            ctx.DesignOutput("Host Name").AsString();
            switch (objectType)
            {
                case ObjectType.HOST:
                    break;
                case ObjectType.SERVICE:
                    ctx.DesignInput("Service Name").AsString();
                    ctx.DesignOutput("Service Name").AsString();
                    break;
                default:
                    // Any enum value other than HOST or SERVICE stops the design with an error.
                    throw ExceptionFactory.InvalidObjectType(objectType);
            }


            ctx.DesignInput("Wait To Complete")
                .AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .WithRedesign();
               
            // Waiting defaults to true, so the timeout and the confirmation output appear unless
            // waiting is explicitly turned off.
            if (!ctx.ContainsInput("Wait To Complete") || ctx["Wait To Complete"].AsBool())
            {
                ctx.DesignInput("Wait Timeout (sec)").AsInt32().WithDefaultValue(30).NotRequired();
                ctx.DesignOutput("Acknowledgement Removed").AsString();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectType = ctx["Object Type"].As<ObjectType>();
            var hostName = ctx["Host Name"].AsString();
            // A host-only removal publishes an empty service name.
            var serviceName = objectType == ObjectType.HOST ? string.Empty : ctx["Service Name"].AsString();

            var command = objectType == ObjectType.HOST
                ? NagiosCommand.REMOVE_HOST_ACKNOWLEDGEMENT
                : NagiosCommand.REMOVE_SVC_ACKNOWLEDGEMENT;

            var filter = CreateFilterBuilder(ctx, objectType);

            ctx.Service.ExecuteCommand(command, filter);

            // Confirmation runs only after the command is sent; it returns false immediately when
            // waiting is off.
            var isConfirmed = ConfirmAcknowledgementRemoved(ctx, objectType);

            return new AcknowledgementPublisher(objectType.ToString(), hostName, serviceName, isConfirmed);
        }

        /// <summary>
        /// The host filter is always set; a service filter is added only for SERVICE.
        /// </summary>
        private static FilterBuilderCmdCgi CreateFilterBuilder(IExecuteContext ctx, ObjectType objectType)
        {
            var filter = new FilterBuilderCmdCgi();

            filter.AddFilter("host", ctx["Host Name"].AsString());

            if (objectType == ObjectType.SERVICE)
                filter.AddFilter("service", ctx["Service Name"].AsString());
            return filter;
        }

        private static bool ConfirmAcknowledgementRemoved(IExecuteContext ctx, ObjectType objectType)
        {
            const int sleepTimeMilliSeconds = 5000;
            var isConfirmed = false;

            // When waiting is off, no status query is made and the result is false.
            if (!ctx["Wait To Complete"].AsBoolean()) return false;

            const int defaultSecs = 0;
            var hasTimeout = ctx.ContainsInput("Wait Timeout (sec)");

            // Without a timeout input the timeout is 0, so the status is checked once.
            var timeOutSecs = hasTimeout
                ? ctx["Wait Timeout (sec)"].AsInt32()
                : defaultSecs;

            // Each pass sleeps, then queries, then checks elapsed time. With a 30 s timeout the
            // status is checked at about 5, 10, …, 30 s, so roughly six queries are made. A result
            // from the last query is still returned.
            var startTime = DateTime.Now;
            do
            {
                Thread.Sleep(sleepTimeMilliSeconds);

                isConfirmed = objectType == ObjectType.HOST
                    ? !GetHostStatus(ctx).problem_acknowledged
                    : !GetServiceStatus(ctx).problem_acknowledged;

                if ((DateTime.Now - startTime).TotalSeconds >= timeOutSecs) break;
            } while (!isConfirmed);

            return isConfirmed;
        }

        private static NagiosHostStatus GetHostStatus(IExecuteContext ctx)
        {
            // A null filter source means only the host name filter set here is applied.
            var filter = new GetHostStatusCmd.GetHostStatusFilterBuilder(null);

            // The filter key is the internal name mapped from the "Host Name" output label, with
            // an empty operator.
            filter.AddFilter(Activities.ActivityData.ActivityData.GetInternalName<NagiosHostStatus>("Host Name"), "",
                ctx["Host Name"].AsString());
            var result = ctx.Service.GetHostStatus(filter);

            // A missing or empty result raises a failure instead of reporting the removal as
            // unconfirmed; otherwise the first record is used.
            if (result == null || result.Count == 0)
                throw ExceptionFactory.GetHostStatusFailure(ctx["Host Name"].AsString());

            return result.First();
        }

        private static NagiosServiceStatus GetServiceStatus(IExecuteContext ctx)
        {
            // The lookup is by host name and service name together, again with no activity
            // filters.
            var filter = new GetServiceStatusCmd.GetServiceStatusFilterBuilder(null);
            filter.AddFilter(Activities.ActivityData.ActivityData.GetInternalName<NagiosServiceStatus>("Host Name"), "",
                ctx["Host Name"].AsString());
            filter.AddFilter(Activities.ActivityData.ActivityData.GetInternalName<NagiosServiceStatus>("Service Name"), "",
                ctx["Service Name"].AsString());

            var result = ctx.Service.GetServiceStatus(filter);

            if (result == null || result.Count == 0)
                throw ExceptionFactory.GetServiceStatusFailure(ctx["Host Name"].AsString(), ctx["Service Name"].AsString());

            return result.First();
        }

        /// <summary>
        /// Required inputs are checked according to the object type.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Host Name", ctx);
            if (ctx["Object Type"].As<ObjectType>() == ObjectType.SERVICE)
                ValidateRequiredInput("Service Name", ctx);
        }
    }
}
