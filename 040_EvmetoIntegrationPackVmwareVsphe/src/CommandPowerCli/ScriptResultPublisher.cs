/*
 * Publishes the result of a PowerCLI script run. With configured outputs, it publishes one data
 * set for each returned PowerShell object plus the object count. Otherwise it hands the whole
 * response to PsResponsePublisher together with a JSON serializer.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli
{
    public class ScriptResultPublisher : IPublisher
    {
        /// <summary>
        /// Adapts Newtonsoft's JsonConvert to the ISerializer that PsResponsePublisher takes.
        /// </summary>
        public class JsonConvertSerializer : ISerializer
        {
            public string Serialize(object value)
            {
                return JsonConvert.SerializeObject(value);
            }
        }

        private static readonly string ResultObjectCount = PsResponsePublisher.ResultObjectCount;
        private readonly PsResponse _psResponse;
        private readonly ILogger _logger;
        private readonly IList<Output> _outputs;

        public ScriptResultPublisher(PsResponse psResponse, ILogger logger, IList<Output> outputs)
        {
            _psResponse = psResponse;
            _logger = logger;
            _outputs = outputs;
        }

        public void Publish(IActivityResponse response)
        {
            if (_outputs?.Any() ?? false)
            {
                PublishCustomOutputs(response);
            }
            else
            {
                PublishDefaultOutputs(response);
            }
        }

        private void PublishCustomOutputs(IActivityResponse response)
        {
            // With no response or no object list, nothing is published, not even the count.
            if (_psResponse?.PsObjects == null)
            {
                return;
            }

            foreach (var psObj in _psResponse.PsObjects)
            {
                // Keys are PublishName and values are the object's property named by Name. For
                // example, output Name=PowerState, PublishName=State on two objects gives two
                // publishes of {State: …} and a count of 2. Duplicate PublishNames make
                // ToDictionary throw.
                var data = _outputs.ToDictionary(o => o.PublishName, o => psObj.GetValue(o.Name));
                response.Publish(data);
            }

            response.Publish(ResultObjectCount, _psResponse.PsObjects.Count);
        }

        private void PublishDefaultOutputs(IActivityResponse response)
        {
            // The cast requires the logger to be an ActivityLogger; any other ILogger throws
            // InvalidCastException.
            var internalLogger = ((Activities.ActivityLogger) _logger).InternalLogger;
            new PsResponsePublisher(_psResponse, internalLogger, new JsonConvertSerializer()).Publish(response);
        }
    }
}
