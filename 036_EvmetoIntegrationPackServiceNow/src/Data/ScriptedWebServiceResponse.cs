/*
 * Pairs the raw SOAP response text from a web service call with its result object, which is
 * wrapped in a DataTransferObject; both are set once in the constructor.
 */
using Evmeto.IntegrationPack.ServiceNow.Domain;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class ScriptedWebServiceResponse
    {
        public ScriptedWebServiceResponse(object result, string soapResponse)
        {
            SoapResponse = soapResponse;
            Outputs = new DataTransferObject(result);
        }

        public string SoapResponse {get; private set; }
        public DataTransferObject Outputs { get; private set; }
    }
}
