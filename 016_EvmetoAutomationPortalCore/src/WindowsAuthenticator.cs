namespace Evmeto.AutomationPortal.Core
{
    /// <summary>
    /// Windows authentication: no bearer token; the service's HTTP handler signs in with the domain
    /// credentials of the settings or the default credentials.
    /// </summary>
    public sealed class WindowsAuthenticator : IAuthenticator
    {
        public string Authenticate() => null;
    }
}
