/*
 * Supplies a client id and produces an access token string as a task.
 */
using System.Threading.Tasks;

namespace Evmeto.HaloItsm.Core
{
    public interface IAuthenticator
    {
        string ClientId { get; }

        Task<string> GenerateAccessToken();
    }
}
