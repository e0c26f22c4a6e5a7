/*
 * Closes a case through the request service's CloseIncident, passing the case id, the chosen
 * resolution status name and the resolution fields. Design declares the case, a status list, a
 * resolution title, billable minutes defaulting to 0, and optional remarks. Validate requires
 * every input except the remarks.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests
{
    public class ResolveCaseCmd : MicrosoftDynamicsCmd
    {
        private static readonly IList<string> ResolutionStatusOptions = new List<string>
        {
            "Information Provided",
            "Problem Solved"
        };

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Case").AsString();

            ctx.DesignInput("Resolution Status")
                .AsString()
                .WithListBrowser(ResolutionStatusOptions)
                .WithDefaultValue(ResolutionStatusOptions.First());

            ctx.DesignInput("Resolution").AsString();

            ctx.DesignInput("Billable Time (minutes)")
                .AsInt32()
                .WithDefaultValue(0);

            ctx.DesignInput("Remarks").AsString().NotRequired();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string caseId = ctx["Case"].AsString();
            string status = ctx["Resolution Status"].AsString();
            string title = ctx["Resolution"].AsString();
            int billableTime = ctx["Billable Time (minutes)"].AsInt32();

            // The title goes to subject and the minutes to timespent; for example, Resolution
            // "Reset password" with 15 minutes yields subject "Reset password" and timespent 15.
            var fields = new Dictionary<string, object> { { "subject", title }, { "timespent", billableTime } };

            // If remarks is provided, set the description to it
            if (ctx.ContainsInput("Remarks"))
            {
                // Remarks is optional, so description is added only when the input is present;
                // otherwise the key is omitted rather than sent empty.
                string remarks = ctx["Remarks"].AsString();
                fields.Add("description", remarks);
            }

            // Call CloseIncident action with the values set
            ctx.RequestService.CloseIncident(caseId, status, fields);

            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Required inputs
            ValidateRequiredInput("Case", ctx);
            ValidateRequiredInput("Resolution Status", ctx);
            ValidateRequiredInput("Resolution", ctx);
            ValidateRequiredInput("Billable Time (minutes)", ctx);
        }
    }
}
