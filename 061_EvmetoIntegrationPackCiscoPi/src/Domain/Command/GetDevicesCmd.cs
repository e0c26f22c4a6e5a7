/*
 * Fetches devices. At design time it declares optional inputs for device group, virtual domain,
 * sorting and a result cap, plus a Count output, outputs from the Device type and four date
 * filters. At run time it checks the cap and builds a query through the nested DeviceQueryBuilder.
 * It then fetches devices from the service and hands them to the nested DevicePublisher, which
 * publishes them and how many were published.
 */
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using static Evmeto.IntegrationPack.Cisco.Pi.Strings.Display;

using static Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class GetDevicesCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Device Group").AsString().NotRequired();
            ctx.DesignInput("Virtual Domain").AsString().WithDefaultValue("ROOT-DOMAIN").NotRequired();
            // The browser lists Device.SortFields and its first entry is the default, so
            // reordering that list changes the default sort.
            ctx.DesignInput("Sort By").AsString()
                             .WithListBrowser(Device.SortFields)
                             .WithDefaultValue(Device.SortFields.First())
                             .NotRequired();
            ctx.DesignInput("Sort Order").AsString()
                             .WithListBrowser(SortOrderOptions.List)
                             .WithDefaultValue("Ascending")
                             .NotRequired();
            // Defaults to 1000; Validate rejects values below 1.
            ctx.DesignInput("Max Results").AsInt32().WithDefaultValue(1000).NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(Device));

            // Each date exists in a local and a UTC form; DeviceQueryBuilder.IsLocalDateTime knows
            // exactly these four names and throws for any other.
            ctx.DesignFilter("Collection Time").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Collection Time (UTC)").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Creation Time").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
            ctx.DesignFilter("Creation Time (UTC)").WithRelations(LessThan | GreaterThan | LessThanOrEqualTo | GreaterThanOrEqualTo).WithDateTimeBrowser();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var query = DeviceQueryBuilder.Build(ctx);

            var devices = ctx.Service.GetDevices(query);

            return new DevicePublisher(devices);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The cap is checked only when the input was supplied; 0 or less throws before any
            // query is sent.
            if (ctx.ContainsInput("Max Results"))
            {
                ValidateMinValue("Max Results", ctx, 1);
            }
        }

        /// <summary>
        /// Maps device filter names to Device's internal property names and types and classifies
        /// the date filters; value conversion is left to the base builder.
        /// </summary>
        public class DeviceQueryBuilder : QueryBuilder
        {
            public DeviceQueryBuilder(IExecuteContext ctx) : base(ctx)
            {
            }

            protected override string GetInternalName(string displayName)
            {
                return ActivityData.GetInternalName<Device>(displayName);
            }

            protected override System.Type GetInternalType(string displayName)
            {
                return ActivityData.GetPropertyType<Device>(displayName);
            }

            /// <summary>
            /// Names without "(UTC)" are local time and names with it are UTC; any other name
            /// throws.
            /// </summary>
            protected override bool IsLocalDateTime(string displayName)
            {
                switch (displayName)
                {
                    case "Creation Time":
                    case "Collection Time":
                        return true;

                    case "Creation Time (UTC)":
                    case "Collection Time (UTC)":
                        return false;

                    default:
                        throw ExceptionFactory.InvalidDateTimeField(displayName);
                }
            }

            public static Query Build(IExecuteContext ctx)
            {
                DeviceQueryBuilder builder = new DeviceQueryBuilder(ctx);

                return builder.BuildQuery();
            }
        }

        public class DevicePublisher : IPublisher
        {
            private readonly ICollection<Device> _devices;

            public DevicePublisher(ICollection<Device> devices)
            {
                _devices = devices;
            }

            /// <summary>
            /// Count is the number PublishRange reports, published as its own output after the
            /// devices.
            /// </summary>
            public void Publish(IActivityResponse response)
            {
                int count = response.PublishRange(_devices);
                response.Publish("Count", count);
            }
        }
    }
}
