/*
 * Authenticates on-premise requests with a fixed token, set at construction and added as the
 * Authtoken header on each request. A null or empty token is rejected when the authenticator is
 * built.
 */
namespace Evmeto.ServiceDeskPlus
{
    using Flurl.Http;

    using EnsureThat;
    using Interfaces;

    public sealed class OnPremiseAuthenticator : IAuthenticator
    {
        private readonly string _authToken;

        public OnPremiseAuthenticator(string authToken)
        {
            _authToken = Ensure.String.IsNotNullOrEmpty(authToken, nameof(authToken));
        }

        public IFlurlRequest Authenticate(IFlurlRequest request)
        {
            return request.WithHeader("Authtoken", _authToken);
        }
    }
}
