/*
 * Contract that takes a Flurl request and returns an authenticated one.
 */
using Flurl.Http;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    public interface IAuthenticator
    {
        IFlurlRequest Authenticate(IFlurlRequest request);
    }
}
