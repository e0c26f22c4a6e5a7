/*
 * Reopens a case with a chosen active status reason. Execution first finds the case's most
 * recently modified resolution activity and, if one exists, sets it to canceled. It then updates
 * the incident to the Active state with the chosen status, publishing nothing. Both updates go
 * through ctx.Service.UpdateRecord, with each record's id placed in the field dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command.ExecuteRequests
{
    public class ReactivateCaseCmd : MicrosoftDynamicsCmd
    {
        private static readonly IList<string> ActiveStatusReason = new List<string>
        {
            "In Progress",
            "On Hold",
            "Waiting for Details",
            "Researching"
        };
        
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Case").AsString();

            ctx.DesignInput("Status")
               .AsString()
               .WithListBrowser(ActiveStatusReason)
               .WithDefaultValue(ActiveStatusReason.First());
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            string caseId = ctx["Case"].AsString();
            string status = ctx["Status"].AsString();

            // Need to set the last resolution to canceled
            var lastResolutionId = GetLastResolutionId(ctx, caseId);
            // A case with no resolution yields null, so the cancel step is skipped and only the
            // case is activated.
            if (!lastResolutionId.IsNullOrEmpty())
            {
                SetCaseResolutionToCanceled(ctx, lastResolutionId);
            }

            // The status name is turned into its code by Incident.StatusCode; for example, "On
            // Hold" becomes that reason's integer, paired with the Active state code.
            SetCaseToActive(ctx, caseId, status);

            return NullPublisher;
        }

        private static void SetCaseToActive(IExecuteContext ctx, string caseId, string status)
        {
            var dict = new Dictionary<string, object>
            {
                { "incidentid", new Guid(caseId) },
                { "statecode", AttributeInputValue.OptionSetValue((int)Incident.StateCodeEnum.Active) },
                { "statuscode", AttributeInputValue.OptionSetValue((int)Incident.StatusCode(status)) } 
            };

            ctx.Service.UpdateRecord("incident", dict);
        }

        private static void SetCaseResolutionToCanceled(IExecuteContext ctx, string resolutionId)
        {
            // These codes apply to the incidentresolution record, not the incident, and are sent
            // as option set values.
            const int canceledStateCode = 2;
            const int canceledStatusCode = 3;

            var dict = new Dictionary<string, object>
            {
                { "activityid", new Guid(resolutionId) },
                { "statecode", AttributeInputValue.OptionSetValue(canceledStateCode) },
                { "statuscode", AttributeInputValue.OptionSetValue(canceledStatusCode) }
            };

            ctx.Service.UpdateRecord("incidentresolution", dict);
        }

        private static string GetLastResolutionId(IExecuteContext ctx, string incidentId)
        {
            // Get the most recent Resolution
            var resolutionIdQuery =
                new Query("incidentresolution", "activityid")
                {
                    Filters = { new Filter("incidentid", Filter.Operator.Equal, incidentId) },
                    OrderBy = { new OrderBy("modifiedon", true) },
                    RecordLimit = 1
                };

            // Sorting on modifiedon with the descending flag set and a limit of 1 returns at most
            // the latest resolution for this incident.
            var resolutionRecords = ctx.Service.GetRecords(resolutionIdQuery);
            var resolution = resolutionRecords.FirstOrDefault();
                
            if (resolution != null)
            {
                // Only activityid was requested, so the first value in the record is taken as the
                // resolution id and converted to text.
                return resolution.First().Value.ToString();
            }

            return null;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Required inputs
            ValidateRequiredInput("Case", ctx);
            // Status must be present because its name is converted to a status code during
            // execution.
            ValidateRequiredInput("Status", ctx);
        }
    }
}
