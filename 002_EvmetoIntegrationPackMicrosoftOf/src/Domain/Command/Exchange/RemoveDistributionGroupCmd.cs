/*
 * Deletes one distribution group by running Remove-DistributionGroup with confirmation turned off
 * and the bound inputs, then publishes the identity that was passed in. Validate requires the
 * identity, and nothing from the cmdlet's response is published.
 */
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Activities;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using PsRequestBuilder = Evmeto.Common.PowerShellFramework.PsGateway.PsRequestBuilder;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    [CommandGuid("C2CFC13D-B07A-4A2E-AC1F-800919F1B0CC")]
    public class RemoveDistributionGroupCmd : ActivityCommandPs
    {
        #region Design-time

        protected override void DoDesign(IDesignContext ctx)
        {
            // Inputs
            ctx.DesignInput("Distribution Group Identity").AsString();
            // Bound as a bool parameter with a default of true, so the manager check is bypassed
            // unless the user sets it to false.
            ctx.DesignInput("Bypass Security Group Manager Check").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();

            // Outputs
            ctx.DesignOutput("Distribution Group Identity").AsString();
        }

        /// <summary>
        /// Gets the expected input bindings
        /// </summary>
        public static IEnumerable<InputBinding> InputBindings
        {
            get
            {
                yield return BindInput.StringParameter("Identity").To("Distribution Group Identity");
                yield return BindInput.BoolParameter("BypassSecurityGroupManagerCheck").To("Bypass Security Group Manager Check");
            }
        }

        #endregion

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var request = BuildRequest(ctx);
            ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            // The output echoes the input string, so it is published only after Execute returns
            // without throwing.
            return new SingleValuePublisher("Distribution Group Identity", ctx["Distribution Group Identity"].AsString());
        }

        private static PsRequest BuildRequest(IInputContext ctx)
        {
            // Confirm is set to false before the inputs are bound, so the cmdlet does not stop for
            // a confirmation prompt.
            return new PsRequestBuilder(PsRequest.Create("Remove-DistributionGroup").WithParameter("Confirm", false))
                .BindInputs(InputBindings, ctx);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Distribution Group Identity", ctx);
        }
    }
}
