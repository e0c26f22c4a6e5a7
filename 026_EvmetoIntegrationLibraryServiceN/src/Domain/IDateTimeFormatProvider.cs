/*
 * Supplies three format strings: combined date-time, date only and time only.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface IDateTimeFormatProvider
    {
        string DateTimeFormat { get; }

        string DateFormat { get; }

        string TimeFormat { get; }
    }
}
