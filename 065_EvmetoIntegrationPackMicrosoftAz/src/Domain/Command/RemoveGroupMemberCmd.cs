/*
 * Removes one member from one group, with both given by object ID, through
 * AdService.RemoveGroupMember, and publishes no output. Validate requires both IDs before the call
 * is made.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class RemoveGroupMemberCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput(Strings.Common.Param.GroupObjectId)
                .AsString();
            ctx.DesignInput(Strings.Common.Param.GroupMemberObjectId)
                .AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var groupId = ctx[Strings.Common.Param.GroupObjectId].AsString();
            var memberId = ctx[Strings.Common.Param.GroupMemberObjectId].AsString();
            // The group ID comes first and the member ID second; swapping them would target the
            // wrong objects.
            ctx.AdService.RemoveGroupMember(groupId, memberId);

            // NullPublisher is returned because this command declares no outputs.
            return new NullPublisher();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Both IDs are required, but unlike GetGroupsCmd they are not checked to be GUIDs.
            ValidateRequiredInput(Strings.Common.Param.GroupObjectId, ctx);
            ValidateRequiredInput(Strings.Common.Param.GroupMemberObjectId, ctx);
        }
    }
}
