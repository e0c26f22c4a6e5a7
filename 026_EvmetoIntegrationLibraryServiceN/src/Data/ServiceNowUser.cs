/*
 * Holds a user's id and the date format, time format and time zone strings that
 * ISystemUsersClient.GetUser returns.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    public class ServiceNowUser
    {
        public string UserId { get; set; }

        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        public string TimeZone { get; set; }
    }
}
