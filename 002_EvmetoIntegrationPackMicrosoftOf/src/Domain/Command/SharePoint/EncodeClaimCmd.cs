/*
 * Encodes an identifier as a SharePoint claim through the service's ClaimEncoder and publishes the
 * identifier next to the result. Also defines the name-value publisher that this command and the
 * decode command both return.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class EncodeClaimCmd : ActivityCommandSp
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Identifier to Encode").AsString();
            ctx.DesignOutput("Identifier to Encode").AsString();
            ctx.DesignOutput("Encoded Claim").AsString();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Identifier to Encode", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var user = ctx["Identifier to Encode"].AsString();

            var encoded = ((IExecuteContextSp)ctx).SpService.ClaimEncoder.EncodeClaim(user);

            var publisher = new KeyValuePublisher();
            publisher.AddItem("Identifier to Encode", user);
            publisher.AddItem("Encoded Claim", encoded);

            return publisher;
        }
    }


    /// <summary>
    /// Collects named values and publishes each one in turn. Names must be unique, because
    /// Dictionary.Add throws ArgumentException when a name is repeated.
    /// </summary>
    public class KeyValuePublisher : IPublisher
    {
        private readonly IDictionary<string, object> _items = new Dictionary<string, object>();

        public void AddItem(string name, object value)
        {
            _items.Add(name, value);
        }

        public void Publish(IActivityResponse activityResponse)
        {
            foreach (var item in _items)
            {
                activityResponse.Publish(item.Key, item.Value);
            }
        }
    }
}
