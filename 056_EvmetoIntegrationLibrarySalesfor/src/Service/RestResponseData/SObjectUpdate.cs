/*
 * Update reply adding no fields; only the shared error check applies.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Service.RestResponseData
{
    public class SObjectUpdate : ResponseData
    {
    }
}
