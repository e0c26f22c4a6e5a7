/*
 * Runs one scripted web service with named string inputs and returns its
 * ScriptedWebServiceResponse.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IScriptedWebServiceClient
    {
        ScriptedWebServiceResponse Run(IDictionary<string, string> inputs);
    }
}
