/*
 * Turns litigation hold off or on for a mailbox by running Set-Mailbox with LitigationHoldEnabled
 * set to false or true. The disable activity passes only the mailbox identity. The enable activity
 * binds the identity and the optional hold date and duration through InputBindings. Both ignore
 * what the cmdlet returns and publish the mailbox identity they were given through
 * SingleValuePublisher, which is defined here as well.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class DisableMailboxLitigationHoldCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Mailbox Identity").AsString();
            ctx.DesignOutput("Mailbox Identity").AsString();
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            // The output echoes the input; nothing from the cmdlet's result is read.
            return new SingleValuePublisher("Mailbox Identity", ctx["Mailbox Identity"].AsString());
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // Identity is set straight from the input without the binding builder, since it is the
            // only value besides the fixed flag.
            return PsRequest.Create("Set-Mailbox").WithParameter("LitigationHoldEnabled", false)
                .WithParameter("Identity", ctx["Mailbox Identity"].AsString());
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Mailbox Identity", ctx);
        }
    }

    public class EnableMailboxLitigationHoldCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Mailbox Identity").AsString();
            ctx.DesignOutput("Mailbox Identity").AsString();

            // This is entered as text with a date-time picker and bound below as a string
            // parameter. It is not converted with AsDateTime or ToLocalTime as the transport rule
            // dates are.
            ctx.DesignInput("Litigation Hold Date (UTC)").AsString().WithDateTimeBrowser().NotRequired();
            ctx.DesignInput("Litigation Hold Duration (days)").AsInt32().NotRequired();
        }

        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Identity").To("Mailbox Identity");
                yield return BindInput.StringParameter("LitigationHoldDate").To("Litigation Hold Date (UTC)");
                yield return BindInput.IntegerParameter("LitigationHoldDuration").To("Litigation Hold Duration (days)");
                yield return BindInput.StringParameter("LitigationHoldOwner").To("Litigation Hold Owner");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return new SingleValuePublisher("Mailbox Identity", ctx["Mailbox Identity"].AsString());
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // LitigationHoldEnabled is fixed to true before the inputs are bound, so this activity
            // can only switch the hold on.
            var request = PsRequest.Create("Set-Mailbox").WithParameter("LitigationHoldEnabled", true);
            return (PsRequest)new PsRequestBuilder(request).BindInputs(InputBindings, ctx);
        }
        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Mailbox Identity", ctx);
        }
    }

    /// <summary>
    /// Publishes one name-and-value pair, both fixed at construction. Both litigation hold
    /// activities use it to output the mailbox identity.
    /// </summary>
    public class SingleValuePublisher : IPsObjectPublisher
    {
        private readonly string _name;
        private readonly object _value;

        public SingleValuePublisher(string name, object value)
        {
            _name = name;
            _value = value;
        }

        /// <summary>
        /// The global:: prefix is needed because, inside the Evmeto.IntegrationPack.Microsoft
        /// namespace, a bare Microsoft would resolve to that nested namespace.
        /// </summary>
        public void Publish(global::Microsoft.SystemCenter.Orchestrator.Integration.IActivityResponse response)
        {
            response.Publish(_name, _value);
        }
    }
}
