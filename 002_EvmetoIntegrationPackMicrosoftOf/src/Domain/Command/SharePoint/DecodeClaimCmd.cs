/*
 * Decodes a SharePoint claim string through the service's ClaimEncoder and publishes both the
 * original claim and its decoded form. The input and the first output share the name Encoded
 * Claim, so the value passes through unchanged to the data bus.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class DecodeClaimCmd : ActivityCommandSp
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Encoded Claim").AsString();
            ctx.DesignOutput("Encoded Claim").AsString();
            ctx.DesignOutput("Decoded Claim").AsString();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Encoded Claim", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var claim = ctx["Encoded Claim"].AsString();

            var decoded = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.DecodeClaim(claim);

            var publisher = new KeyValuePublisher();
            publisher.AddItem("Encoded Claim", claim);
            publisher.AddItem("Decoded Claim", decoded);

            return publisher;
        }
    }
}
