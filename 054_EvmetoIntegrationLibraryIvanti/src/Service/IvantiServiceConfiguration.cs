/*
 * Settings the service reads: ServerUrl as the REST client base and for the https check, and
 * RestApiKey for the Authorization header.
 */
namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class IvantiServiceConfiguration
    {
        public string ServerUrl { get; set; }
        public string RestApiKey { get; set; }
    }
}
