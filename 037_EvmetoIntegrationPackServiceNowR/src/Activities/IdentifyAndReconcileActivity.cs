/*
 * Sends a caller-supplied payload to the context's IdentifyAndReconcile call and publishes the
 * string it returns as Result. Design adds nothing, so Payload comes only from its input
 * attribute, and Validate rejects an empty payload.
 */
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity( "Identify and Reconcile" )]
    public class IdentifyAndReconcileActivity : ServiceNowActivityBase
    {

        [ActivityInput("Payload")]
        public string Payload { get; set; }

        [ActivityOutput("Result")]
        public string Result { get; set; }


        protected override void Design( DesignContext context )
        {
        }

        public override void Validate( IValidateContext validate )
        {
            validate.IsNotNullOrEmpty("Payload");
        }

        protected override void Execute( ExecuteContext context )
        {
            Result = context.IdentifyAndReconcile( Payload );
        }
    }
}
