/*
 * Adds one directory object to a group: both object IDs are string inputs that Validate requires,
 * they are passed to the AD service, and the command publishes nothing.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class AddGroupMemberCmd : ActivityCommand
  {
    protected override void DoDesign(IDesignContext ctx)
    {
      ctx.DesignInput("Group Object ID").AsString();
      ctx.DesignInput("Group Member Object ID").AsString();
    }

    protected override IPublisher DoExecute(IExecuteContext ctx)
    {
      var groupObjectId = ctx["Group Object ID"].AsString();
      var groupMemberObjectId = ctx["Group Member Object ID"].AsString();

      ctx.AdService.AddGroupMember(groupObjectId, groupMemberObjectId);

      // No outputs are designed, so a publisher that does nothing is returned.
      return new NullPublisher();
    }

    protected override void Validate(IExecuteContext ctx)
    {
      ValidateRequiredInput("Group Object ID", ctx);
      ValidateRequiredInput("Group Member Object ID", ctx);
    }
  }
}
