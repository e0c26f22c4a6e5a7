/*
 * Defines an activity that fetches access points. At design time it declares optional sort, sort
 * order and result-limit inputs, a Count output, correlated AccessPointDetails outputs, and text
 * filters on IP Address and MAC Address. At run time, Validate checks Max Results. DoExecute then
 * uses the nested builder to turn inputs and filters into a Query, sends it to the service, and
 * wraps the returned collection in a publisher. When the framework calls that publisher, it emits
 * one correlated record per access point and the count.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using System;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public class GetAccessPointsCmd : ActivityCmdBase
    {
        /// <summary>
        /// Builds the Access Point Query
        /// </summary>
        public class AccessPointQueryBuilder : QueryBuilder
        {
            public AccessPointQueryBuilder(IExecuteContext ctx) : base(ctx) { }

            /// <summary>
            /// Display names map to AccessPointDetails property names. BuildQuery uses this for
            /// both the chosen sort field and each filter's name.
            /// </summary>
            protected override string GetInternalName(string displayName)
            {
                return ActivityData.GetInternalName<AccessPointDetails>(displayName);
            }

            protected override Type GetInternalType(string displayName)
            {
                return ActivityData.GetPropertyType<AccessPointDetails>(displayName);
            }

            /// <summary>
            /// Returning false means any DateTime filter value on this type is formatted as given,
            /// with no conversion to UTC.
            /// </summary>
            protected override bool IsLocalDateTime(string displayName)
            {
                return false;
            }

            public static Query Build(IExecuteContext ctx)
            {
                var builder = new AccessPointQueryBuilder(ctx);

                return builder.BuildQuery();
            }
        }

        /// <summary>
        /// Handles Cisco Pi publishing for Access Point.
        /// </summary>
        public class AccessPointPublisher : IPublisher
        {
            private readonly ICollection<AccessPointDetails> _accessPoints;

            public AccessPointPublisher(ICollection<AccessPointDetails> accessPoints)
            {
                _accessPoints = accessPoints;
            }

            public void Publish(IActivityResponse response)
            {
                // The number PublishRange returns is what becomes the Count output.
                var count = response.PublishRange(_accessPoints);
                response.Publish("Count", count);
            }
        }

        #region ActivityCmdBase members

        protected override void DoDesign(IDesignContext ctx)
        {
            // Sort By defaults to the first entry of AccessPointDetails.SortFields.
            // WithListBrowser only offers choices and sets no allowed list, so a typed value
            // outside it is not cleared at design time.
            ctx.DesignInput("Sort By").AsString()
                .WithListBrowser(AccessPointDetails.SortFields)
                .WithDefaultValue(AccessPointDetails.SortFields.First())
                .NotRequired();

            ctx.DesignInput("Sort Order").AsString()
                .WithListBrowser(Strings.Display.SortOrderOptions.List)
                .WithDefaultValue("Ascending")
                .NotRequired();

            ctx.DesignInput("Max Results").AsInt32().WithDefaultValue(1000).NotRequired();

            ctx.DesignOutput("Count").AsNumber();
            ctx.DesignCorrelatedOutputs(typeof(AccessPointDetails));

            ctx.DesignFilter("IP Address")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain);

            ctx.DesignFilter("MAC Address")
                .WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Max Results is checked only when the request carries it, and then it must be at
            // least 1. For example, 0 fails while 1 passes.
            if (ctx.ContainsInput("Max Results"))
            {
                ValidateMinValue("Max Results", ctx, 1);
            }
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var query = AccessPointQueryBuilder.Build(ctx);

            // The publisher holds the collection the service returns until the framework calls
            // Publish.
            return new AccessPointPublisher(ctx.Service.GetAccessPointDetails(query));
        }
        #endregion
    }
}
