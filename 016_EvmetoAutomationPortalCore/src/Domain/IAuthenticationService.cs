/*
 * Declares one parameterless operation, Authenticate, which returns a string.
 */
namespace Evmeto.AutomationPortal.Core.Domain
{
    public interface IAuthenticationService
    {
        string Authenticate();
    }
}
