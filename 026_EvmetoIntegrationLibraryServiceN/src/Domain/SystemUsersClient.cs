/*
 * Looks up ServiceNow users by user name through a table client, keeping each user's date format,
 * time format and time zone. Results are cached per instance, so each name is queried at most once
 * after its first successful lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SystemUsersClient : ISystemUsersClient
    {
        private readonly IServiceNowTableClient _service;

        /// <summary>
        /// Uses the default case-sensitive comparer, so "Admin" and "admin" are cached and queried
        /// separately. A null user name throws from the dictionary.
        /// </summary>
        private Dictionary<string, ServiceNowUser> _users = new Dictionary<string, ServiceNowUser>();

        public SystemUsersClient(IServiceNowTableClient service)
        {
            _service = service;
        }

        public ServiceNowUser GetUser(string userName)
        {
            ServiceNowUser user;
            if (!_users.TryGetValue(userName, out user))
            {
                user = GetUserFromServiceNow(userName);
                _users[userName] = user;
            }

            return user;
        }

        /// <summary>
        /// Takes the first matching record. When none exists, it throws the exception from
        /// ExceptionFactory.UserNotFoundException, and GetUser caches nothing for that name. UserId
        /// is the requested name, not a value read from the record.
        /// </summary>
        private ServiceNowUser GetUserFromServiceNow(string userName)
        {
            var query = string.Format(CultureInfo.InvariantCulture, "user_name={0}", userName);

            var record = _service.GetRecords(query, false).FirstOrDefault();

            if (record == null)
            {
                throw ExceptionFactory.UserNotFoundException(userName);
            }

            return new ServiceNowUser
            {
                UserId = userName,
                DateFormat = record.GetValue<string>("date_format"),
                TimeFormat = record.GetValue<string>("time_format"),
                TimeZone = record.GetValue<string>("time_zone"),
            };
        }
    }
}
