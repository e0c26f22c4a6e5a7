/*
 * Turns the JSON bodies of data queries into typed lists with paging data, and pulls the message
 * out of error bodies. ParseList reads the queryResponse object: @count, @first and @last go into
 * a ParseResult, and each entry of the entity array is unwrapped from the property named by the
 * DTO string, deserialized into T, and given its @id. CiscoPiService.GetItems feeds TotalCount and
 * Last back into its paging loop, and SendRequest uses ParseError for failed requests.
 */
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    /// <summary>
    /// First and Last stay null when the response omits them; TotalCount is the server's full match
    /// count, not the number of Items in this page.
    /// </summary>
    public class ParseResult<TActivityData>
    {
        private readonly ICollection<TActivityData> _items = new List<TActivityData>();

        public ICollection<TActivityData> Items => _items;

        public int? First { get; set; }

        public int? Last { get; set; }

        public int TotalCount { get; set; }
    }

    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public class JsonParser
    {
        private const string AlarmsDto = "alarmsDTO";
        private const string EventsDto = "eventsDTO";
        private const string DevicesDto = "devicesDTO";
        private const string QueryResponse = "queryResponse";
        private const string Entity = "entity";
        private const string Id = "@id";
        private const string Count = "@count";
        private const string First = "@first";
        private const string Last = "@last";

        /// <summary>
        /// Typed shortcuts for three DTO names; ParseList also accepts any other name, as the
        /// access point details path in CiscoPiService shows.
        /// </summary>
        public static ParseResult<Alarm> ParseAlarms(string jsonStr)
        {
            return ParseList<Alarm>(jsonStr, AlarmsDto);
        }

        public static ParseResult<Event> ParseEvents(string jsonStr)
        {
            return ParseList<Event>(jsonStr, EventsDto);
        }

        public static ParseResult<Device> ParseDevices(string jsonStr)
        {
            return ParseList<Device>(jsonStr, DevicesDto);
        }

        public static ParseResult<T> ParseList<T>(string jsonStr, string dtoStr)
        {
            try
            {
                JToken queryResponse = JObject.Parse(jsonStr)[QueryResponse];
                var retVal = new ParseResult<T>();

                // Paging data is read before the items, so a body with a bad @count fails before
                // any entity is deserialized.
                ParsePagingInfo(queryResponse, ref retVal);
                ParseItems(queryResponse, dtoStr, ref retVal);

                return retVal;
            }
            catch (JsonReaderException jEx)
            {
                throw new CiscoPiServiceException("ParseList error: " + jEx.Message + ". JSON string: " + jsonStr, jEx);
            }
            catch (Exception ex)
            {
                throw new CiscoPiServiceException("ParseList error: " + ex.Message + ". JSON string: " + jsonStr, ex);
            }
        }

        private static void ParseItems<T>(JToken queryResponse, string dtoStr, ref ParseResult<T> parseResult)
        {
            // A page with no entity property yields no items.
            if (queryResponse[Entity] == null)
            {
                return;
            }

            var entityTokens = queryResponse[Entity].Children();
            if (entityTokens.Equals(null))
            {
                return;
            }

            // Each entry has the form { "<dtoStr>": { "@id": ..., other fields } }; the inner
            // object is written back to text and deserialized into T, so T's properties must match
            // the JSON field names as Json.NET binds them.
            foreach (JToken entityToken in entityTokens.ToList())
            {
                // Each item is nested within a type-named token
                var item = entityToken[dtoStr];

                // Convert it into a .NET class
                T itemObj = JsonConvert.DeserializeObject<T>(item.ToString());

                // The ID is stored separately, so we need to grab it ourselves and pass it in
                ActivityData.SetPropertyValue(itemObj, @"id", (string)item[Id]);

                parseResult.Items.Add(itemObj);
            }
        }

        private static void ParsePagingInfo<T>(JToken qr, ref ParseResult<T> parseResult)
        {
            // @count is required: if it is missing, the int cast throws, and ParseList wraps the
            // error.
            parseResult.TotalCount = (int)qr[Count];

            if (qr[First] is { })
            {
                parseResult.First = (int)qr[First];
            }

            if (qr[Last] is { })
            {
                parseResult.Last = (int)qr[Last];
            }
        }

        /// <summary>
        /// Returns errorDocument.message, or an empty string when the body has no errorDocument; a
        /// body that is not JSON makes JObject.Parse throw JsonReaderException, which SendRequest
        /// catches to fall back to the transport error.
        /// </summary>
        public static string ParseError(string json)
        {
            JToken error = JObject.Parse(json)["errorDocument"];

            if (error is { })
            {
                return (string)error["message"];
            }

            return string.Empty;
        }
    }
}
