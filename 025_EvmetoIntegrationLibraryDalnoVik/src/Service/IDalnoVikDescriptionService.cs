/*
 * Contract for fetching a record's description text by object type and id.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public interface IDalnoVikDescriptionService
    {
        string GetDescription(string objectType, object recordId);
    }
}
