/*
 * Holds one locale record read from JSON: numeric id, url, locale code, name, ISO-8601 created and
 * updated timestamps, and a translations map.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Model
{
    public class Locale
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// A property cannot be named Locale inside class Locale, so the JSON key locale maps here.
        /// </summary>
        [JsonProperty("locale")]
        public string LocaleValue { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("created_at")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTimeOffset? UpdatedAt { get; set; }

        [JsonProperty("translations")]
        public Dictionary<string, object> Translations { get; set; }
    }
}
