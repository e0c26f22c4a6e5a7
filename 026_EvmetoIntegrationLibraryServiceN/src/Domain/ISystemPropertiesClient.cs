/*
 * Reads the instance's date, time and date-time formats and its time zone, each as a string.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemPropertiesClient
    {
        string GetDateFormat();

        string GetTimeFormat();

        string GetDateTimeFormat();

        string GetTimeZone();
    }
}
