/*
 * Reads ServiceNow system properties for date format, time format and default time zone through a
 * table client. Each property is fetched by name on first request and cached for the lifetime of
 * this instance. Later calls return the cached value without querying again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SystemPropertiesClient : ISystemPropertiesClient
    {
        private readonly IServiceNowTableClient _service;

        private const string DateFormat = "glide.sys.date_format";
        private const string TimeFormat = "glide.sys.time_format";
        private const string TimeZone = "glide.sys.default.tz";

        public SystemPropertiesClient(IServiceNowTableClient service)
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
            // Joins the two formats with one space. For example, date format "yyyy-MM-dd" and time
            // format "HH:mm:ss" give "yyyy-MM-dd HH:mm:ss". Each part is fetched and cached
            // separately.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", GetDateFormat(), GetTimeFormat());
        }

        public string GetTimeZone()
        {
            return GetProperty(TimeZone).ToString();
        }

        /// <summary>
        /// Cache keyed by property name. An entry is stored only after a successful lookup.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Queries for a record whose name equals the property and returns its value field. When no
        /// record comes back it throws ApplicationException and stores nothing, so the next call
        /// queries again.
        /// </summary>
        private object GetProperty(string name)
        {
            if (_properties.ContainsKey(name))
            {
                return _properties[name];
            }

            var record = _service.GetRecords("name=" + name, false).FirstOrDefault();

            if (record == null)
            {
                throw new ApplicationException("Failed to retrieve the value of the Service now property " + name + ".");
            }

            var value = record.GetValue("value");
            _properties[name] = value;
            return value;
        }
    }
}
