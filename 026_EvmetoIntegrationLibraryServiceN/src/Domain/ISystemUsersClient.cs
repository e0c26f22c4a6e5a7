/*
 * Looks up one user by user name and returns it as a ServiceNowUser.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemUsersClient
    {
        ServiceNowUser GetUser(string userName);
    }
}
