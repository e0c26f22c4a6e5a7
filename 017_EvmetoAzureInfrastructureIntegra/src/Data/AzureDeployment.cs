/*
 * Wraps an ARM deployment resource and exposes its data as read-only properties. Each property
 * reads the wrapped resource's Data through null-conditional access, so missing data yields null
 * rather than throwing. Outputs are reparsed from JSON on every read, while the exported template
 * is fetched once on first use and kept.
 */
using Azure.ResourceManager.Resources;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureDeployment : IAzureDeployment
    {
        /// <summary>
        /// Filled on the first read of Template and null until then.
        /// </summary>
        private IAzureTemplate _template;
        private readonly ArmDeploymentResource _deployment;

        public AzureDeployment(ArmDeploymentResource deployment)
        {
            // A null resource is rejected here, so members can dereference _deployment without a
            // check, though Data and its Properties may still be null.
            _deployment = deployment ?? throw new ArgumentNullException(nameof(deployment));
        }

        public string CorrelationId
        {
            get { return (_deployment.Data?.Properties?.CorrelationId); }
        }

        public string DeploymentId
        {
            get { return _deployment.Id; }
        }

        public object DeploymentParameters
        {
            get { return _deployment.Data?.Properties?.Parameters?.ToString(); }
        }

        public IEnumerable<AzureDeploymentOutput> DeploymentOutputs
        {
            get { return BuildDeploymentOutputs(); }
        }

        public string Mode
        {
            get { return _deployment.Data?.Properties?.Mode?.ToString(); }
        }

        public string Name
        {
            get { return _deployment.Data?.Name; }
        }

        public string ProvisioningState
        {
            get { return _deployment.Data?.Properties?.ProvisioningState?.ToString(); }
        }

        public DateTime? Timestamp
        {
            // Going through .DateTime keeps the clock time of the DateTimeOffset and drops its
            // offset; a missing timestamp gives null.
            get { return _deployment.Data?.Properties?.Timestamp.HasValue == true ? _deployment.Data.Properties?.Timestamp?.DateTime : (DateTime?)null; }
        }

        public IAzureTemplate Template
        {
            // ExportTemplate is a service call, so only the first read pays for it; the wrapper is
            // reused afterwards, even when the exported value was null.
            get { return _template ?? (_template = new AzureTemplate(_deployment.ExportTemplate()?.Value)); }
        }


        private class Output
        {
            // Type
            public string Type { get; set; }

            // Value
            public object Value { get; set; }
        }

        private IEnumerable<AzureDeploymentOutput> BuildDeploymentOutputs()
        {
            // Missing outputs give a null sequence, not an empty one, so callers must check for
            // null before enumerating.
            if (_deployment.Data?.Properties?.Outputs == null) return null;

            var jProperties = JObject.Parse(_deployment.Data.Properties.Outputs.ToString()).Properties();

            return jProperties.Select(prop => {
                // Each top-level output name becomes one entry, e.g.
                // {"a":{"type":"String","value":"x"}} yields Name a with Value x; a value that is
                // not a JSON object leaves val null, so both the type cast and Value receive null.
                var val = prop.Value as JObject;

                return new AzureDeploymentOutput
                {
                    Name = prop.Name,

                    // Type
                    Type = (AzureTemplateDataType)val?["type"]?.ToString(),

                    // Value
                    Value = val?["value"]?.ToObject<object>()
                };
            }).ToList();
        }

        private static AzureDeploymentOutput AzureDeploymentOutput(KeyValuePair<string, Output> o)
        {
            return new AzureDeploymentOutput
            {
                Name = o.Key,
                Type = (AzureTemplateDataType)o.Value?.Type,
                Value = o.Value?.Value
            };
        }
    }
}
