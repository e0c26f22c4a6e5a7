/*
 * Supplies one date-time format string through a read-only property.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public interface IDateTimeFormatProvider
    {
        string DateTimeFormat { get; }
    }
}
