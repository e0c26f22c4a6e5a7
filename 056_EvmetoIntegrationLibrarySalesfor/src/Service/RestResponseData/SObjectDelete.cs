/*
 * Delete reply adding no fields; only the shared error check applies.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class SObjectDelete : ResponseData
    {
    }
}
