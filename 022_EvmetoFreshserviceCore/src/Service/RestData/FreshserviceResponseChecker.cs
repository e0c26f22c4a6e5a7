/*
 * Checker for typed responses. It fails when the deserialized body is null and otherwise defers to
 * the response's own IsSuccessful.
 */
namespace Evmeto.Freshservice.Core.Service.RestData
{
    class FreshserviceResponseChecker<TResponse> : ResponseChecker<TResponse> where TResponse : FreshserviceResponse
    {
        protected override bool IsSuccessful(TResponse response)
        {
            return response != null && response.IsSuccessful();
        }
    }
}
