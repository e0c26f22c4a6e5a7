/*
 * Supplies the date and time patterns used to read ServiceNow values. DateTimeFormatProvider
 * returns either fixed system patterns or the user patterns from its config, as chosen by the
 * FormatType given at construction, while SystemFormatProvider always returns the fixed ones.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain;

public class DateTimeFormatProvider : IDateTimeFormatProvider
{
    private readonly ServiceNowConfig _configuration;

    public DateTimeFormatProvider(ServiceNowConfig config, FormatType formatType)
    {
        _configuration = config;
        _formatType = formatType;
    }

    public enum FormatType
    {
        DisplayFormat,
        SystemFormat
    }

    /// <summary>
    /// Joins the two parts with one space, so the system format yields "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public string DateTimeFormat => DateFormat + " " + TimeFormat;

    public string DateFormat => UseSystemFormat ? "yyyy-MM-dd" : _configuration.UserDateFormat;

    public string TimeFormat => UseSystemFormat ? "HH:mm:ss" : _configuration.UserTimeFormat;

    private bool UseSystemFormat => _formatType == FormatType.SystemFormat;
    private readonly FormatType _formatType;
}

public class SystemFormatProvider : IDateTimeFormatProvider
{
    public string DateTimeFormat => "yyyy-MM-dd HH:mm:ss";

    public string DateFormat => "yyyy-MM-dd";

    public string TimeFormat => "HH:mm:ss";
}
