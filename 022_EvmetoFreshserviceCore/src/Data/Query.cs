/*
 * Declares a Query type that has no members.
 */
namespace Evmeto.Freshservice.Core.Data
{
    public class Query
    {
    }
}
