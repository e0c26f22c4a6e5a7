/*
 * Contract for fetching a record's comment text by object type and id.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public interface IDalnoVikCommentService
    {
        string GetComment(string objectType, object recordId);
    }
}
