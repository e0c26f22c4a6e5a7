/*
 * Acknowledges a host or service problem in Nagios XI as an orchestration activity. At design time
 * DoDesign builds the list of inputs and outputs. The "Object Type" and "Wait To Complete" choices
 * are both marked for redesign, and they decide whether the service fields and the wait fields
 * appear. At run time Validate checks the required inputs first. DoExecute then sends the
 * acknowledge command with filters from CreateFilterBuilder, optionally polls host or service
 * status until the problem reads as acknowledged, and hands the outcome to
 * AcknowledgementPublisher.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    using System.Linq;
    using Activities;
    using Activities.ActivityData;
    using Activities.ActivityData.Common;
    using Service;

    public class AcknowledgeProblemCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Object Type")
                .AsType<ObjectType>()
                .WithEnumBrowser(typeof(ObjectType))
                .WithDefaultValue(ObjectType.HOST)
                .WithRedesign();

            ctx.DesignOutput("Object Type").AsString();

            // When the input is not there yet, as on a first design pass, host is assumed to match
            // the default set above, so the service fields are left out.
            ObjectType objectType = ctx.ContainsInput("Object Type") ? ctx["Object Type"].AsType<ObjectType>() : ObjectType.HOST;

            ctx.DesignInput("Host Name").AsString();
            ctx.DesignOutput("Host Name").AsString();

            // Service inputs are designed only for the service type, and any enum value other than
            // host or service stops the design with an exception.
            switch (objectType)
            {
                case ObjectType.HOST:
                    // Nothing additional for host
                    break;
                case ObjectType.SERVICE:
                    ctx.DesignInput("Service Name").AsString();
                    ctx.DesignOutput("Service Name").AsString();
                    break;
                default:
                    throw ExceptionFactory.InvalidObjectType(objectType);
            }

            ctx.DesignInput("Is Sticky").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Send Notification").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Persistent Comment").AsBool().WithBoolBrowser().WithDefaultValue(false);
            ctx.DesignInput("Comment").AsString();

            ctx.DesignInput("Wait To Complete").AsBool()
                .WithBoolBrowser()
                .WithDefaultValue(true)
                .WithRedesign();

            // A missing input counts as true, matching the designed default, so the timeout input
            // and the acknowledged output are shown at first.
            bool waitToComplete = ctx.ContainsInput("Wait To Complete") ? ctx["Wait To Complete"].AsBool() : true;

            if (waitToComplete)
            {
                // Marked not required; when it is absent at run time, ConfirmProblemAcknowledged
                // uses a timeout of 0.
                ctx.DesignInput("Wait Timeout (sec)").AsInt32().WithDefaultValue(30).NotRequired();
                ctx.DesignOutput("Problem Acknowledged").AsString();
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectType = ctx["Object Type"].As<ObjectType>();
            var hostName = ctx["Host Name"].AsString();
            // For a host, the published service name is an empty string and the "Service Name"
            // input is not read.
            var serviceName = objectType == ObjectType.HOST ? string.Empty : ctx["Service Name"].AsString();

            var cmdType = objectType == ObjectType.HOST ?
                NagiosCommand.ACKNOWLEDGE_HOST_PROBLEM :
                NagiosCommand.ACKNOWLEDGE_SVC_PROBLEM;

            FilterBuilderCmdCgi filterBuilder = CreateFilterBuilder(ctx, objectType);

            // The command is sent before any status check, and its return is not used; the
            // published result comes only from the later status reads.
            ctx.Service.ExecuteCommand(cmdType, filterBuilder);

            // Check if we need to wait until state has changed.
            var success = ConfirmProblemAcknowledged(ctx, objectType);

            return new AcknowledgementPublisher(objectType.ToString(), hostName, serviceName, success);
        }

        private static FilterBuilderCmdCgi CreateFilterBuilder(IExecuteContext ctx, ObjectType objectType)
        {
            var filterBuilder = new FilterBuilderCmdCgi();

            filterBuilder.AddFilter("host", ctx["Host Name"].AsString());
            // Sticky maps true to 2 and false to 1, while notification and persistence map true to
            // 1 and false to 0, so the two kinds of flag use different numbers.
            filterBuilder.AddFilter("sticky", ctx["Is Sticky"].AsBoolean() ? 2 : 1);
            filterBuilder.AddFilter("send_notification", ctx["Send Notification"].AsBoolean() ? 1 : 0);
            filterBuilder.AddFilter("persistent", ctx["Persistent Comment"].AsBoolean() ? 1 : 0);
            filterBuilder.AddFilter("com_data", ctx["Comment"].AsString());

            // Host, flags and comment are added for both object types; only the service case adds
            // the service name.
            if (objectType == ObjectType.SERVICE)
            {
                filterBuilder.AddFilter("service", ctx["Service Name"].AsString());
            }
            return filterBuilder;
        }

        /// <summary>
        /// Returns false at once when waiting is off. Otherwise it polls every 5 seconds. With a
        /// timeout of 30 it stops after the poll where at least 30 seconds have passed, which is
        /// about six polls. Without a timeout input the timeout is 0, so it checks once.
        /// </summary>
        private static bool ConfirmProblemAcknowledged(IExecuteContext ctx, ObjectType objectType)
        {
            var result = false;
            if (!ctx["Wait To Complete"].AsBoolean())
                return result;

            var waitTimeoutSeconds = ctx.ContainsInput("Wait Timeout (sec)");
            // A negative timeout behaves like 0, because the elapsed time is never below it.
            var waitTimeout = waitTimeoutSeconds ? ctx["Wait Timeout (sec)"].AsInt32() : 0;
            var start = System.DateTime.Now;

            while (!result)
            {
                // The sleep comes before each read, so even a timeout of 0 waits 5 seconds before
                // its single check.
                System.Threading.Thread.Sleep(5000);
                result = objectType == ObjectType.HOST ? GetHostStatus(ctx).problem_acknowledged : GetServiceStatus(ctx).problem_acknowledged;

                // The timeout is tested after the read. With a timeout of 12 it reads at about 5,
                // 10 and 15 seconds and stops after the third, unless a read turns true sooner. A
                // status fetch that throws ends the loop and the activity.
                if ((System.DateTime.Now - start).TotalSeconds >= waitTimeout)
                    break;
            }
            return result;
        }

        private static NagiosHostStatus GetHostStatus(IExecuteContext ctx)
        {
            // Looks up the host by the internal field name behind the display name "Host Name",
            // with an empty second argument.
            var filterBuilder = new GetHostStatusCmd.GetHostStatusFilterBuilder(null);
            filterBuilder.AddFilter(
                ActivityData.GetInternalName<NagiosHostStatus>("Host Name"),
                "",
                ctx["Host Name"].AsString());

            var status = ctx.Service.GetHostStatus(filterBuilder);

            // A null or empty result raises an error naming the host; when several entries come
            // back, only the first is used.
            if (status == null || status.Count == 0)
            {
                throw ExceptionFactory.GetHostStatusFailure(ctx["Host Name"].AsString());
            }

            return status.First();
        }

        private static NagiosServiceStatus GetServiceStatus(IExecuteContext ctx)
        {
            var filterBuilder = new GetServiceStatusCmd.GetServiceStatusFilterBuilder(null);
            filterBuilder.AddFilter(
                ActivityData.GetInternalName<NagiosServiceStatus>("Host Name"),
                "",
                ctx["Host Name"].AsString());

            // The service filter is added after the host filter, using the same inputs the
            // acknowledge command was sent with.
            filterBuilder.AddFilter(
                ActivityData.GetInternalName<NagiosServiceStatus>("Service Name"),
                "",
                ctx["Service Name"].AsString());

            var status = ctx.Service.GetServiceStatus(filterBuilder);

            if (status == null || status.Count == 0)
            {
                throw ExceptionFactory.GetServiceStatusFailure(ctx["Host Name"].AsString(), ctx["Service Name"].AsString());
            }

            return status.First();
        }

        /// <summary>
        /// Runs before DoExecute because ActivityCmdBase.Execute calls it first. An empty or
        /// missing "Host Name" or "Comment", or a missing "Service Name" for the service type,
        /// throws before anything is sent to Nagios.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Host Name", ctx);

            if (ctx["Object Type"].As<ObjectType>() == ObjectType.SERVICE)
            {
                ValidateRequiredInput("Service Name", ctx);
            }

            ValidateRequiredInput("Comment", ctx);
        }
    }
}
