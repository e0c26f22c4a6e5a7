using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Wraps the web service to ServiceNow to handle the sys_user table
    /// </summary>
    public class SystemUsersClient : ISystemUsersClient
    {
        private readonly IDirectWebServiceClient _service;
        /// <summary>
        /// The cache lives as long as this client and is never refreshed, so later changes to a
        /// user's formats are not picked up. It is not guarded by a lock.
        /// </summary>
        private Dictionary<string, ServiceNowUser> _users = new Dictionary<string, ServiceNowUser>();
        
        /// <summary>
        /// Creates a new instance of the <see cref="SystemUsersClient"/> class.
        /// </summary>
        /// <param name="service">REST/SOAP API wrapper. Similar to .Net's Web Reference</param>
        public SystemUsersClient(IDirectWebServiceClient service)
        {
            _service = service;
        }
        
        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public ServiceNowUser GetUser(string userName)
        {
            ServiceNowUser user;
            // Lookups are keyed by the exact user name string, so names differing only in case are
            // fetched and cached separately.
            if (!_users.TryGetValue(userName, out user))
            {
                user = GetUserFromServiceNow(userName);
                _users[userName] = user;
            }
            return user;
        }

        private ServiceNowUser GetUserFromServiceNow(string userName)
        {
            var query = string.Format(System.Globalization.CultureInfo.InvariantCulture, "user_name={0}", userName);
            // Only the first matching record is used if several share the user name.
            var response = _service.GetRecords(query).FirstOrDefault();
            if (response == null)
            {
                // A missing user throws and nothing is cached, so the next call queries again.
                throw ExceptionFactory.UserNotFoundException(userName);
            }
            return new ServiceNowUser
            {
                UserId = userName,
                DateFormat = response.GetValue<string>("date_format"),
                TimeFormat = response.GetValue<string>("time_format"),
                TimeZone = response.GetValue<string>("time_zone")
            };
        }
    }
}
