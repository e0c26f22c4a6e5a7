/*
 * Deletes one or more nodes given as URIs, after checking the input is present and passes
 * ValidateNodeUri.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class DeleteNodeCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Node URI").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Several URIs go in one input separated by '|'; for example "uriA|uriB" gives two
            // URIs passed to Delete in a single call.
            var uris = ctx.GetInputValue("Node URI").AsString().Split('|').ToList();
            ctx.Service.Delete(uris);

            return new NullPublisher();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Node URI", ctx);
            ValidateNodeUri("Node URI", ctx);
        }
    }
}
