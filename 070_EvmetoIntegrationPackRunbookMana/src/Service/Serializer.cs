/*
 * Wraps one configured Json.NET serializer that writes request bodies and reads HTTP response
 * content. Null properties are left out when writing. Reading rejects any content after the first
 * JSON value. A malformed response is rethrown as OrchestratorServiceException with the raw
 * response text.
 */
using EnsureThat;
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    public class Serializer
    {
        private readonly JsonSerializer _serializer;

        public Serializer()
        {
            var settings = new JsonSerializerSettings
            {
                CheckAdditionalContent = true,
                NullValueHandling = NullValueHandling.Ignore
            };

            // CreateDefault also applies any global JsonConvert.DefaultSettings beneath these
            // settings.
            _serializer = JsonSerializer.CreateDefault(settings);
        }

        public string Serialize(object obj)
        {
            var sb = new StringBuilder(256);
            // Invariant culture keeps numbers and dates in the output the same on every host.
            var sw = new StringWriter(sb, CultureInfo.InvariantCulture);

            using (JsonWriter writer = new JsonTextWriter(sw))
                _serializer.Serialize(writer, obj);

            return sw.ToString();
        }

        public async Task<T> Deserialize<T>(HttpContent responseContent)
        {
            // EnsureThat throws when no content is given.
            Ensure.That(responseContent).IsNotNull();

            using (var responseStream = await responseContent.ReadAsStreamAsync())
            using (var streamReader = new StreamReader(responseStream))
            using (var reader = new JsonTextReader(streamReader))
            {
                try
                {
                    var result = _serializer.Deserialize<T>(reader);

                    return result;
                }
                catch (JsonReaderException ex)
                {
                    // Reads the body again as text so the error message can include it. Only
                    // reader errors are wrapped here, so errors such as JsonSerializationException
                    // pass through unchanged.
                    var responseString = await responseContent.ReadAsStringAsync();

                    throw new OrchestratorServiceException(
                        $"Invalid response JSON: {ex.Message}. Response content:\n{responseString}.");
                }
            }
        }
    }
}
