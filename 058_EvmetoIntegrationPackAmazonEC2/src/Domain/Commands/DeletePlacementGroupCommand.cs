/*
 * Deletes an EC2 placement group by name, passing the one design-time input straight into the SDK
 * request and returning its response metadata.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeletePlacementGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group Name");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeletePlacementGroupRequest
            {
                // The group is identified by its name, not an ID, so the value given must be the
                // exact placement group name.
                GroupName = context["Group Name"].AsString()
            };

            var response = context.DeletePlacementGroup(request);
            return response.ResponseMetadata;
        }
    }
}
