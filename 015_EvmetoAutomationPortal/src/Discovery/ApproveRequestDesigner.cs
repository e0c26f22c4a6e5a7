/*
 * Declares the design-time shape of an activity that approves a portal request. It takes a
 * mandatory connection table and a mandatory integer request id, and its outputs are modeled on
 * one AutomationRequest.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Design.Activities;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Design.Dsl;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;

namespace Evmeto.AutomationPortal.Discovery
{
    public class ApproveRequestDesigner : ActivityDesignerBase
    {
        public ApproveRequestDesigner(IDesignContext designContext, IAutomationPortalService automationPortalService) : base(designContext, automationPortalService)
        {
        }

        /// <summary>
        /// Parameter names come from nameof on activity properties, so renaming Connection or
        /// RequestId there renames the declared parameter too.
        /// </summary>
        public override void DesignActivity()
        {
            // Add connection
            AddSmartParameter(nameof(Connect.Connection))
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddSmartParameter(nameof(ApproveRequest.RequestId))
                .WithDataType(typeof(int))
                .IsMandatory(true);
            
            // Add outputs
            this.AddSmartOutputsForObject<AutomationRequest>();
        }
    }
}
