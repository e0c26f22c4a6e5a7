/*
 * Reads the 'outputs' section of an Azure Resource Manager template and maps each named entry to
 * an AzureTemplateOutput with its name and declared type; Value is not set here.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateOutputFactory : AzureTemplatePartFactory
    {
        public AzureTemplateOutputFactory(JObject template) : base(template)
        {
        }

        public static IEnumerable<AzureTemplateOutput> CreateOutputs(JObject template)
        {
            var factory = new AzureTemplateOutputFactory(template);

            // Null outputs fall back to an empty list; the Select is lazy, so mapping runs each
            // time the result is enumerated.
            return factory.TemplateOutputs?
                       .ToObject<Dictionary<string, Output>>()
                       .Select(AzureTemplateOutput)
                   ?? new List<AzureTemplateOutput>();
        }

        private static AzureTemplateOutput AzureTemplateOutput(KeyValuePair<string, Output> p)
        {
            return new AzureTemplateOutput
            {
                Name = p.Key,
                Type = p.Value?.Type,
            };
        }

        private class Output
        {
            public string Type { get; set; }
        }

        private JToken TemplateOutputs => GetTemplateChild("outputs");
    }

}
