namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    using Evmeto.IntegrationPack.ServiceNow.Data;

    /// <summary>
    /// Provides access to the sys_user table.
    /// </summary>
    public interface ISystemUsersClient
    {
        /// <summary>
        /// Gets the user with the specified user name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        ServiceNowUser GetUser(string userName);
    }
}
