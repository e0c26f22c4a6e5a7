/*
 * Deletes a directory user chosen by object ID and requires that input to be filled. After the
 * AdService removal call returns, the same object ID is read again from the input and published as
 * the only output.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class RemoveUserCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Object ID").AsString();
            ctx.DesignOutput("Object ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var id = ctx["Object ID"].AsString();
            ctx.AdService.RemoveUser(id);

            return new SingleValuePublisher("Object ID", ctx["Object ID"].AsString());
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Object ID", ctx);
        }
    }
}
