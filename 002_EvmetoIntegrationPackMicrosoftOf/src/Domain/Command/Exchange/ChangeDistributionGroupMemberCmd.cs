/*
 * Shared base for activities that add or remove one member of a distribution group; each subclass
 * only names the cmdlet through GetPsCommandName. BuildRequest starts a request for that cmdlet
 * with Confirm false and binds the three inputs. DoExecute runs the request and ignores what it
 * returns. The two identity inputs are then echoed as outputs through a MultiValuePublisher.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.Exchange;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public abstract class ChangeDistributionGroupMemberCmd : ActivityCommandPs
    {
        /// <summary>
        /// This is the only member subclasses must supply, and BuildRequest calls it for every
        /// request.
        /// </summary>
        protected abstract string GetPsCommandName();

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Distribution Group Identity").AsString();
            ctx.DesignOutput("Distribution Group Identity").AsString();

            ctx.DesignInput("Member Identity").AsString();
            ctx.DesignOutput("Member Identity").AsString();

            ctx.DesignInput("Bypass Security Group Manager Check").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        /// <summary>
        /// Because this is virtual, a subclass can yield further bindings on top of these three.
        /// </summary>
        protected virtual IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");
                yield return BindInput.StringParameter("Member").To("Member Identity");
                yield return BindInput.BoolParameter("BypassSecurityGroupManagerCheck").To("Bypass Security Group Manager Check");
            }
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            // The gateway's result is discarded; the outputs come from the inputs, not from the
            // cmdlet.
            var request = BuildRequest(ctx);
            ((IExecuteContextPs)ctx).PsGateway.Execute(request);
            return Publisher(ctx);
        }

        private static IPsObjectPublisher Publisher(IInputContext ctx)
        {
            // The keys match the DesignOutput names, so each output carries the exact text the
            // user entered.
            return new MultiValuePublisher(new Dictionary<string, object>
            {
                ["Distribution Group Identity"] = ctx["Distribution Group Identity"].AsString(),
                ["Member Identity"] = ctx["Member Identity"].AsString()
            });
        }

        /// <summary>
        /// Not static, because it calls the abstract GetPsCommandName and the virtual
        /// InputBindings.
        /// </summary>
        private PsRequest BuildRequest(IInputContext ctx)
        {
            var request = PsRequest.Create(GetPsCommandName()).WithParameter("Confirm", false);
            return (PsRequest)new PsRequestBuilder(request).BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Distribution Group Identity", ctx);
            ValidateRequiredInput("Member Identity", ctx);
        }
    }

    public class AddDistributionGroupMemberCmd : ChangeDistributionGroupMemberCmd
    {
        protected override string GetPsCommandName()
        {
            return "Add-DistributionGroupMember";
        }
    }

    public class RemoveDistributionGroupMemberCmd : ChangeDistributionGroupMemberCmd
    {
        protected override string GetPsCommandName()
        {
            return "Remove-DistributionGroupMember";
        }
    }
}
