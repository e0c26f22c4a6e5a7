/*
 * A deletion succeeds only when the HTTP checks pass and the body is exactly the empty string; a
 * null body fails.
 */
namespace Evmeto.Freshservice.Core.Service.RestData
{
    class DeleteTicketResponseChecker : ResponseChecker
    {
        protected override bool IsSuccessful(string responseContent)
        {
            return responseContent == "";
        }
    }
}
