/*
 * Reads named system properties through the injected web service client. Each value is cached in a
 * per-instance dictionary, so a property that was found is fetched only once. Every public getter
 * goes through GetProperty, and GetDateTimeFormat combines two of them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SystemPropertiesClient : ISystemPropertiesClient
    {
        const string DateFormat = @"glide.sys.date_format";
        const string TimeFormat = @"glide.sys.time_format";
        const string TimeZone = @"glide.sys.default.tz";
        readonly IDirectWebServiceClient _service;
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public SystemPropertiesClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public string GetDateFormat()
        {
            return GetProperty(DateFormat).ToString();
        }

        public string GetTimeFormat()
        {
            return GetProperty(TimeFormat).ToString();
        }

        public string GetDateTimeFormat()
        {
            // Joins the date and time formats with one space: "yyyy-MM-dd" and "HH:mm:ss" give
            // "yyyy-MM-dd HH:mm:ss".
            return $"{GetDateFormat()} {GetTimeFormat()}";
        }

        public string GetTimeZone()
        {
            return GetProperty(TimeZone).ToString();
        }

        /// <summary>
        /// Returns the cached value when present. Otherwise it takes the first record matching the
        /// name, throws ApplicationException if none exist, and caches only a successful lookup, so
        /// a missing property is requested again on every call.
        /// </summary>
        object GetProperty(string name)
        {
            if (_properties.ContainsKey(name))
            {
                return _properties[name];
            }

            var properties = _service.GetRecords($"name={name}");
            var response = properties.FirstOrDefault();
            if (response == null)
            {
                throw new System.ApplicationException($"Failed to retrieve the value of the Service now property {name}.");
            }
            var value = response.GetValue("value");
            _properties[name] = value;
            return value;
        }
    }
}
