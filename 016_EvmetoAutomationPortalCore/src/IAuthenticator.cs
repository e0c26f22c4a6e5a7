namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Gives the bearer token for portal calls; null when the call signs in with Windows credentials.
    /// </summary>
    public interface IAuthenticator
    {
        string Authenticate();
    }
}
