/*
 * Memberless type naming the result of a ticket deletion; it carries no data.
 */
namespace Evmeto.Freshservice.Core.Service.RestData
{
    class DeleteTicketResponse
    {
    }
}
