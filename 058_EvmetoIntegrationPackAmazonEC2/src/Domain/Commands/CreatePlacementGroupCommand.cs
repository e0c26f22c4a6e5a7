/*
 * Creates an EC2 placement group with the given name, always using the cluster strategy, and
 * returns only the response metadata without publishing any outputs.
 */
using Amazon.EC2;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreatePlacementGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group Name");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.CreatePlacementGroupRequest
                {
                    GroupName = context["Group Name"].AsString(),
                    Strategy = PlacementStrategy.Cluster
                };

            return context.CreatePlacementGroup(request).ResponseMetadata;
        }
    }
}
