/*
 * Builds a date-time format string from the system user's date and time formats, falling back to
 * the instance-wide ones when either is empty. The lookup runs once, on the first read of
 * DateTimeFormat, and the result is reused after that.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.ServiceNow.Data;
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class DateTimeFormatProvider : IDateTimeFormatProvider
    {
        private readonly IServiceNowProvider _provider;
        private readonly Lazy<string> _format;

        public DateTimeFormatProvider(IServiceNowProvider provider)
        {
            _provider = provider;
            _format = new Lazy<string>(LoadDateTimeFormat);
        }

        public string DateTimeFormat => _format.Value;

        private string LoadDateTimeFormat()
        {
            var user = _provider.GetSystemUser();

            // Each part falls back on its own, so a user with only a time format still gets the
            // instance's date format, joined by one space.
            string date = string.IsNullOrEmpty(user.DateFormat) ? _provider.GetServiceNowDateFormat() : user.DateFormat;
            string time = string.IsNullOrEmpty(user.TimeFormat) ? _provider.GetServiceNowTimeFormat() : user.TimeFormat;

            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", date, time);
        }
    }
}
