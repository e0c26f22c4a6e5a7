namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides access to the system properties.
    /// </summary>
    public interface ISystemPropertiesClient
    {
        /// <summary>
        /// Gets the date format
        /// </summary>
        string GetDateFormat();

        /// <summary>
        /// Gets the time format.
        /// </summary>
        string GetTimeFormat();

        /// <summary>
        /// Gets the Date Time format.
        /// </summary>
        string GetDateTimeFormat();

        /// <summary>
        /// Gets the configured time zone.
        /// </summary>
        string GetTimeZone();
    }
}
