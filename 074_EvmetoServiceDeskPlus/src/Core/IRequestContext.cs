/*
 * Contract for producing a Flurl request from a path string.
 */
using Flurl.Http;

namespace Evmeto.ServiceDeskPlus.Core
{
    public interface IRequestContext
    {
        IFlurlRequest CreateRequest(string path);
    }
}
