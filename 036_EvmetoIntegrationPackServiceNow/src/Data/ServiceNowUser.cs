/*
 * Holds a user's id together with that user's date format, time format and time zone settings.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class ServiceNowUser
    {
        public string UserId { get; set; }
        public string DateFormat { get; set; }
        public string TimeFormat { get; set; }
        public string TimeZone { get; set; }
    }
}
