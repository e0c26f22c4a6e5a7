/*
 * Declares the form for updating a request: a mandatory connection and request ID, then optional
 * state, state reason, message and runbook owner strings. Its output is one AutomationRequest.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using Core.Internal;
    using IntegrationModule.Discovery;
    using Models;

    public sealed class SetRequestDesigner : ActivityDesignerBase
    {
        public SetRequestDesigner(
            IDesignContext context,
            IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            // State choices come from EnumHelper.GetEnumDescriptions over RequestState, yet State
            // stays a string parameter and is not mandatory.
            var stateOptions = EnumHelper.GetEnumDescriptions<RequestState>();

            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddSmartParameter("RequestId")
                .WithDataType<int>()
                .IsMandatory(true);

            AddSmartParameter("State")
                .WithDataType<string>()
                .WithOptions(stateOptions);

            // This and the text inputs after it are all optional, so any of them can be left
            // blank.
            AddSmartParameter("StateReason")
                .WithDataType<string>();

            AddSmartParameter("Message")
                .WithDataType<string>();

            AddSmartParameter("RunbookOwner")
                .WithDataType<string>();

            AddSmartOutputsForObject<AutomationRequest>();
        }
    }
}
