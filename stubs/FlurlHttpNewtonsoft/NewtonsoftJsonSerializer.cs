// Stand-in for Flurl.Http.Newtonsoft (not served here): Flurl.Http 4 reads and writes JSON through
// Json.NET, so models annotated with [JsonProperty] and Json.NET converters keep their names.
using System.IO;
using Flurl.Http.Configuration;
using Newtonsoft.Json;

namespace Flurl.Http.Newtonsoft
{
    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _settings;

        public NewtonsoftJsonSerializer(JsonSerializerSettings settings = null)
        {
            _settings = settings;
        }

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj, _settings);

        public T Deserialize<T>(string s) => JsonConvert.DeserializeObject<T>(s, _settings);

        public T Deserialize<T>(Stream stream)
        {
            using var reader = new StreamReader(stream);
            return Deserialize<T>(reader.ReadToEnd());
        }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Makes every client the cache builds from now on use Json.NET.
        /// </summary>
        public static IFlurlClientCache UseNewtonsoft(this IFlurlClientCache cache, JsonSerializerSettings settings = null)
        {
            return cache.WithDefaults(builder => builder.WithSettings(s => s.JsonSerializer = new NewtonsoftJsonSerializer(settings)));
        }
    }
}
