/*
 * Orchestrator activity that calls a ServiceNow scripted web service and publishes its XML
 * response. The designer offers a web service picker, and choosing one triggers Redesign, which
 * adds that service's input and output parameters. Execute passes the service name to the execute
 * context and stores the returned string as the Web Service Response output.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Run Scripted Web Service", ShowFilters = false, ShowInputs = true)]
    public class RunScriptedWebServiceActivity : ServiceNowActivityBase
    {
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Web Service Name", Description = "The name of the scripted web service that ran.")]
        public string WebServiceName
        {
            get { return ValueOf("Web Service Name").AsString(); }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Web Service Response", Description = "The XML response from the web service.")]
        public string Response { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Web Service Name").WithScriptedWebServiceBrowser().WithRedesign();

            if (WebServiceName.IsNullOrEmpty())
            {
                return;
            }

            context.AddInputsForScriptedWebService(WebServiceName);
            context.AddOutputsForScriptedWebService(WebServiceName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Web Service Name");
        }

        protected override void Execute(ExecuteContext context)
        {
            // Response is assigned only here, so it stays null until Execute runs.
            Response = context.RunWebService(WebServiceName);
        }
    }
}
