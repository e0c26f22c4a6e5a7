/*
 * Cancels a case: design asks only for the case id, and execution updates that incident's state
 * and status codes through the service, publishing nothing.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests
{
    public class CancelCaseCmd : MicrosoftDynamicsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Case").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string caseId = ctx["Case"].AsString();

            SetCaseToCanceled(ctx, caseId);

            return NullPublisher;
        }

        private static void SetCaseToCanceled(IExecuteContext ctx, string caseId)
        {
            // new Guid throws FormatException for text that is not a GUID, so a bad case id fails
            // before any update is sent.
            var dict = new Dictionary<string, object>
            {
                { "incidentid", new Guid(caseId) },
                { "statecode", AttributeInputValue.OptionSetValue(2) },
                { "statuscode", AttributeInputValue.OptionSetValue(6) }
            };

            // The id sits in the same dictionary as the changed fields, keyed by the incident's id
            // attribute.
            ctx.Service.UpdateRecord("incident", dict);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Case", ctx);
        }
    }
}
