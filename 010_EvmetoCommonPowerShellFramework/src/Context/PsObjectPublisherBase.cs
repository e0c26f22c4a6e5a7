/*
 * Base for publishers of a PsResponse. It holds the response and a JSON serializer that defaults
 * to JavaScriptSerializer, offers JSON and CSV helpers, and publishes all warning messages as one
 * JSON array. Subclasses decide in Publish whether, and in what order, PublishWarnings runs with
 * their own output.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public abstract class PsObjectPublisherBase : IPsObjectPublisher
    {
        protected PsResponse PsResponse { get; }
        public ISerializer JsonSerializer { get; }
        private const string PowerShellWarnings = "PowerShell Warnings";

        /// <summary>
        /// Used by subclasses that do not supply a serializer.
        /// </summary>
        protected PsObjectPublisherBase(PsResponse psResponse) : this(psResponse, new JsonJavascriptSerializer())
        {
        }

        protected PsObjectPublisherBase(PsResponse psResponse, ISerializer jsonSerializer)
        {
            PsResponse = psResponse;
            JsonSerializer = jsonSerializer;
        }

        protected string JsonSerialize(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        /// <summary>
        /// A new CsvSerializer is made per call, independent of the JSON serializer that was
        /// injected.
        /// </summary>
        protected static string CsvSerialize(object value)
        {
            var serializer = new CsvSerializer();
            return serializer.Serialize(value);
        }

        protected void PublishWarnings(IActivityResponse response)
        {
            // Messages keep the order of PsWarnings. The array is serialized and published even
            // when empty, so the warnings field is always set.
            var warnings = new List<string>(PsResponse.PsWarnings.Count);
            warnings.AddRange(PsResponse.PsWarnings.Select(psWarning => psWarning.Message));
            var jsonString = JsonSerialize(warnings.ToArray());
            response.Publish(PowerShellWarnings, jsonString);
        }

        public abstract void Publish(IActivityResponse response);
    }
}
