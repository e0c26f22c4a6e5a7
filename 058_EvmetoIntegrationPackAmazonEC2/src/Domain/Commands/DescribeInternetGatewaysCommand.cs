/*
 * Lists VPC internet gateways that match the chosen filters and publishes one row per gateway,
 * with the count published under Internet Gateway Count. DoDesign and DoExecute share the static
 * filter table. ToDictionary turns each gateway into a row keyed by the output names.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    using global::Amazon.EC2.Model;
    using global::Amazon.Runtime;
    using Extensions;
    using Evmeto.Common.Extensions;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Extensions;
    using System.Collections.Generic;
    using System.Linq;

    public class DescribeInternetGatewaysCommand : CommandBase
    {
        /// <summary>
        /// Attachment State offers available as its only fixed choice. The other filters have no
        /// preset list.
        /// </summary>
        private static List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Attachment State", "attachment.state").WithValues(new List<object> { "available" }),
            new FilterMap("Attached VPCs", "attachment.vpc-id"),
            new FilterMap("Internet Gateway ID", "internet-gateway-id"),
            new FilterMap("Tag Key", "tag-key"),
            new FilterMap("Tag Value", "tag-value"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput("Internet Gateway Count").AsNumber();
            context.WithOutput("Internet Gateway ID");
            context.WithOutput("Attached VPCs");
            context.WithOutput("Tags");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeInternetGatewaysRequest { Filters = context.GetFilters(_filterMap) };
            var result = context.DescribeInternetGateways(request);
            // Lazy projection: each row is built only as PublishRange enumerates the sequence.
            var output = result.InternetGateways.Select(ToDictionary);

            context.Publish("Internet Gateway Count", context.PublishRange(output));

            return result.ResponseMetadata;
        }

        /// <summary>
        /// A gateway attached to several VPCs yields their IDs joined into one Attached VPCs value
        /// with ToCsv. Tags are rendered with GetDisplayValue.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(InternetGateway internetGateway)
        {
            return new Dictionary<string, object>
            {
                { "Internet Gateway ID", internetGateway.InternetGatewayId },
                { "Attached VPCs", internetGateway.Attachments.Select(x => x.VpcId).ToCsv() },
                { "Tags", internetGateway.Tags.GetDisplayValue() },
            };
        }
    }
}
