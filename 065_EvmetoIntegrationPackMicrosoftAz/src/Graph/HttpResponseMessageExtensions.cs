/*
 * Turns a failed Graph HTTP response into a GraphServiceException and lets only 200, 201 and 204
 * through, so other 2xx codes such as 202 also throw. The error body is parsed as Graph's error
 * envelope. When it holds an error object, that object's message and details travel with the
 * exception; otherwise a generic message is used.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Response;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph
{
    public static class HttpResponseMessageExtensions
    {
        public static async Task CheckForErrors(this HttpResponseMessage httpResponseMessage)
        {
            if (httpResponseMessage.StatusCode == HttpStatusCode.OK ||
                httpResponseMessage.StatusCode == HttpStatusCode.NoContent ||
                httpResponseMessage.StatusCode == HttpStatusCode.Created)
            {
                return;
            }

            var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(await httpResponseMessage.Content.ReadAsStringAsync());

		    if (errorResponse?.GraphError != null)
		    {
			    throw new GraphServiceException(errorResponse.GraphError);
		    }

		    throw new GraphServiceException("An unknown Microsoft Graph error has occurred");
	    }
    }
}
