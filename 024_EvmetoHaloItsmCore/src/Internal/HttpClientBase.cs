/*
 * Sets process-wide HTTP defaults once, in a static constructor that runs before the first derived
 * client is used. TLS 1.2 is added to the allowed protocols without dropping the others. The JSON
 * settings apply to every client built from Flurl's default client settings.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System.Net;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using Flurl.Http;
    using Flurl.Http.Configuration;

    public abstract class HttpClientBase
    {
        static HttpClientBase()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            FlurlHttp.Clients.WithDefaults(builder =>
            {
                builder.WithSettings(settings =>
                {
                    // Property names match in any case, and numbers sent as JSON strings still
                    // parse. Null properties are left out when writing, and DateTimeOffset values
                    // go through the custom converter.
                    var options = new JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true,
                        NumberHandling = JsonNumberHandling.AllowReadingFromString,
                        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                        Converters =
                        {
                            new DateTimeOffsetJsonConverter()
                        }
                    };

                    settings.JsonSerializer = new DefaultJsonSerializer(options);
                });
            });
        }
    }
}
