/*
 * Removes one or more licenses from a user identified by object ID or by principal name, then
 * publishes the identifier that was used.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
    public class RemoveUserLicenseCmd : ActivityCommand
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            DesignIdBy(ctx, true);
            ctx.DesignInput("License SKU ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The SKU input is split on commas and each part is parsed as a GUID, so "a,b" yields
            // two IDs. A part that is not a GUID, such as the empty one after a trailing comma,
            // makes Guid.Parse throw FormatException before any removal call.
            var sku = ctx["License SKU ID"].AsString().Split(',').Select(Guid.Parse).ToList();

            var by = ctx["Identify By"].AsString();

            switch (by)
            {
                case "Object ID":
                    var id = ctx["Object ID"].AsString();
                    ctx.AdService.RemoveUserLicense(id, sku);
                    break;
                case "User Principal Name":
                    var upn = ctx["User Principal Name"].AsString();
                    ctx.AdService.RemoveUserLicense(upn, sku);
                    break;
            }

            // The output is named after the selected option, e.g. "Object ID" with the ID that was
            // used.
            var publish = ctx["Identify By"].AsString();
            return new SingleValuePublisher(publish, ctx[publish].AsString());
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateIdBy(ctx);
            ValidateRequiredInput("License SKU ID", ctx);
        }
    }
}
