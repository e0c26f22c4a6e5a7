/*
 * Builds log text for a request: a resource line, then one name:value line per parameter, skipping
 * null parameters and any named Authorization. A FormatException raised while building the text
 * yields the fixed string Format exception instead.
 */
using System;
using System.Text;
using RestSharp;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class RequestParamsFormatter
    {
        /// <summary>
        /// Format the request resource and parameters for logging
        /// </summary>
        public static string FormatParameters(IRestRequest request)
        {
            try
            {
                return Resource(request) + ". " + Parameters(request);
            }
            catch (FormatException)
            {
                return "Format exception";
            }
        }

        private static string Resource(IRestRequest request)
        {
            return $"Request resource: {request.Resource}";
        }

        private static string Parameters(IRestRequest request)
        {
            if (request == null)
            {
                return null;
            }

            if (request.Parameters == null)
            {
                return null;
            }

            var sb = new StringBuilder();
            sb.AppendLine("Parameters:");

            foreach (var param in request.Parameters)
            {
                // The name check is exact and case-sensitive, so a basic-auth header parameter
                // named Authorization stays out of the log.
                if (param != null && param.Name != "Authorization")
                {
                    sb.AppendLine($"{param.Name}:{param.Value}");
                }
            }

            return sb.ToString();
        }
    }
}
