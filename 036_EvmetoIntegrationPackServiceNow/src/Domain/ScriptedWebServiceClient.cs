using System;
using System.Collections.Generic;
using System.Reflection;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Runs a scripted web service through its proxy compiled from the WSDL: the inputs fill the request of its
    /// "execute" operation, and the reply comes back with the raw SOAP text the tracing proxy kept (Xml).
    /// </summary>
    public class ScriptedWebServiceClient : ServiceNowClientBase, IScriptedWebServiceClient
    {
        private const string Operation = "execute";

        public ScriptedWebServiceClient(SystemWebService webService, Uri endpoint, Assembly assembly)
            : base(webService.Name, endpoint, assembly)
        {
        }

        public ScriptedWebServiceResponse Run(IDictionary<string, string> inputs)
        {
            TestDisposed();
            var request = CreateInstance(Operation);
            foreach (var input in inputs)
            {
                Reflect.SetPropertyValue(request, input.Key, input.Value);
            }

            var response = InvokeWebServiceMethod(Operation, request);
            return new ScriptedWebServiceResponse(response, GetServiceProperty("Xml") as string);
        }
    }
}
