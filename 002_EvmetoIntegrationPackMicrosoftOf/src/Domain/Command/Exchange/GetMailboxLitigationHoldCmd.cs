/*
 * Reads the litigation hold settings of one mailbox by running Get-Mailbox with the given identity
 * and publishing the hold-related properties. Validate requires the identity, DoExecute builds and
 * runs the request, and an empty result is turned into an exception naming the identity.
 * Publishing goes through MailboxLitigationHoldPublisher, which adds the identity as an output and
 * derives the UTC hold date.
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
    [CommandGuid("EA8DC4FD-2571-4EA2-AA6D-9A0BAE60D930")]
    public class GetMailboxLitigationHoldCmd : ActivityCommandPs
    {
        #region Design-time

        /// <summary>
        /// The input and one output share the name Mailbox Identity. That output has no entry in
        /// OutputBindings; the publisher publishes it from the input value.
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // Inputs
            ctx.DesignInput("Mailbox Identity").AsString();
            
            // Outputs
            ctx.DesignOutput("Mailbox Identity").AsString();
            ctx.DesignOutput("Litigation Hold Date").AsDateTime();
            ctx.DesignOutput("Litigation Hold Date (UTC)").AsDateTime();
            ctx.DesignOutput("Litigation Hold Duration").AsString();
            ctx.DesignOutput("Litigation Hold Enabled").AsString();
            ctx.DesignOutput("Litigation Hold Owner").AsString();
        }

        /// <summary>
        /// Gets the output bindings
        /// </summary>
        private static IEnumerable<OutputBinding> OutputBindings
        {
            get
            {
                yield return BindOutput.DateTimeProperty("LitigationHoldDate").To("Litigation Hold Date");
                // This property name is handled by MailboxLitigationHoldPublisher, which computes
                // the value from LitigationHoldDate instead of reading it from the object.
                yield return BindOutput.DateTimeProperty("LitigationHoldDateUtc").To("Litigation Hold Date (UTC)");
                yield return BindOutput.StringProperty("LitigationHoldDuration").To("Litigation Hold Duration");
                yield return BindOutput.StringProperty("LitigationHoldOwner").To("Litigation Hold Owner");
                yield return BindOutput.BoolProperty("LitigationHoldEnabled").To("Litigation Hold Enabled");
            }
        }

        #endregion

        private static PsRequest BuildRequest(string mailboxId)
        {
            return PsRequest.Create("Get-Mailbox")
                .WithParameter("Identity", mailboxId);
        }

        protected override IPsObjectPublisher DoExecute(IExecuteContext ctx)
        {
            var mailboxId = ctx["Mailbox Identity"].AsString();
            var request  = BuildRequest(mailboxId);
            var response = ((IExecuteContextPs)ctx).PsGateway.Execute(request);

            // Zero returned objects means Get-Mailbox matched nothing for the identity, so the
            // activity fails instead of publishing empty outputs.
            if (response.PsObjects.Count == 0)
            {
                throw ExceptionFactory.InvalidMailboxIdSpecified(mailboxId);
            }
            return new MailboxLitigationHoldPublisher(response, OutputBindings,
                mailboxId);
        }

        #region Validation

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Mailbox Identity", ctx);
        }

        #endregion
    }
}
