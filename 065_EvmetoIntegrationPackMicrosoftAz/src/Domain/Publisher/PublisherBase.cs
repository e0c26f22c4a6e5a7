/*
 * Base for publishers that hold an optional `AdResponse` and a JSON serializer, with
 * `JavaScriptSerializer` as the default. CSV serialization needs no state, so a new
 * `CsvSerializer` is created on each call.
 */
using ISerializer = Evmeto.Common.PowerShellFramework.Context.ISerializer;
using EnsureThat;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public abstract class PublisherBase : IPublisher
    {
        protected AdResponse AdResponse { get; }
        public ISerializer JsonSerializer { get; }

        protected PublisherBase(AdResponse adResponse)
            : this(adResponse, new JsonJavascriptSerializer())
        { }


        protected PublisherBase(AdResponse adResponse, ISerializer jsonSerializer)
        {
            AdResponse = adResponse;
            JsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// Subclasses write their results to the response, applying the filters as they choose.
        /// </summary>
        public abstract void Publish(IActivityResponse response, IFilterCollection filters);

        protected string JsonSerialize(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        protected static string CsvSerialize(object value)
        {
            var csvser = new CsvSerializer();
            return csvser.Serialize(value);
        }

    }
}
