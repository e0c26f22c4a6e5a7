/*
 * Asks the request service whether an incident may move to a chosen status reason, and publishes
 * the boolean answer. Design offers the two status names as a list, defaults to the first, and
 * declares the output the result is published under.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests
{
    public class CheckStateTransitionCmd : MicrosoftDynamicsCmd
    {
        private static readonly IList<string> NewStatusReasonOptions = new List<string>
        {
            "Information Provided",
            "Problem Solved"
        };

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Case").AsString();

            ctx.DesignInput("New Status")
                .AsString()
                .WithListBrowser(NewStatusReasonOptions)
                .WithDefaultValue(NewStatusReasonOptions.First());

            ctx.DesignOutput("Valid State Transition").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string caseId = ctx["Case"].AsString();
            string newStatus = ctx["New Status"].AsString();

            // The current state argument is the name of the Resolved enum member for every case
            // given; it is not read from the record.
            string currentState = Incident.StateCodeEnum.Resolved.ToString();
            // The chosen status name is converted through Incident.StatusCode into the integer the
            // transition check takes.
            int newStatusCode = (int)Incident.StatusCode(newStatus);            

            bool valid = ctx.RequestService.IsValidStateTransition("incident", caseId, currentState, newStatusCode);

            // The output name must match the one declared in design for the value to appear.
            return new NameValuePublisher("Valid State Transition", valid);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Required inputs
            ValidateRequiredInput("Case", ctx);
            ValidateRequiredInput("New Status", ctx);
        }
    }
}
