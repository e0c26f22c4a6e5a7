/*
 * Sets the membership of an Exchange distribution group by running Update-DistributionGroupMember
 * with a member list taken from the designer inputs. It then echoes both the group identity and
 * the member input as outputs. BuildRequest reads the virtual InputBindings through the instance,
 * so a derived command can change the parameter mapping while reusing the execute and publish
 * steps.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class UpdateDistributionGroupMembersCmd : ActivityCommandPs
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Distribution Group Identity").AsString();
            ctx.DesignOutput("Distribution Group Identity").AsString();

            ctx.DesignInput("Member Identities").AsString();
            ctx.DesignOutput("Member Identities").AsString();

            ctx.DesignInput("Bypass Security Group Manager Check").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        /// <summary>
        /// Virtual so a subclass can alter the bindings, which is why BuildRequest is an instance
        /// method rather than static.
        /// </summary>
        protected virtual IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");
                // Member Identities is one designer string bound as a string-list parameter.
                yield return BindInput.StringListParameter("Members").To("Member Identities");
                yield return BindInput.BoolParameter("BypassSecurityGroupManagerCheck").To("Bypass Security Group Manager Check");
            }
        }

        protected override Common.PowerShellFramework.Context.IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);

            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            return Publisher(ctx);
        }

        /// <summary>
        /// Publishes the inputs as given, so Member Identities goes out in its original string form
        /// rather than as the list sent to the cmdlet.
        /// </summary>
        private static Common.PowerShellFramework.Context.IPsObjectPublisher Publisher(IInputContext ctx)
        {
            return new MultiValuePublisher(
                new Dictionary<string, object>
                    {
                        { "Distribution Group Identity", ctx["Distribution Group Identity"].AsString() },
                        { "Member Identities", ctx["Member Identities"].AsString() }
                    });
        }

        private PsRequest BuildRequest(IInputContext ctx)
        {
            return new PsRequestBuilder(PsRequest.Create("Update-DistributionGroupMember")
                .WithParameter("Confirm", false)).BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Distribution Group Identity", ctx);
            ValidateRequiredInput("Member Identities", ctx);
        }
    }
}
