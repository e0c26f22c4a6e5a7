/*
 * Builds ServiceNow table URIs whose path is the table name followed by ".do". The query is
 * "displayvalue=true" or "displayvalue=false", followed by "&SOAP" for service calls or "&WSDL"
 * for the service description. Scheme, host and port come from the base URI. The static helpers
 * fill a builder in one step and default DisplayValue to true, while a builder made with the
 * constructor starts at false.
 */
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ServiceNowUriBuilder
    {
        public ServiceNowUriBuilder()
        {
            TableName = string.Empty;
            DisplayValue = false;
        }

        /// <summary>
        /// Endpoint for Web Service Requests
        /// </summary>
        public static Uri GetEndpointUri(Uri uri, string table, bool displayValue = true)
        {
            var builder = new ServiceNowUriBuilder
            {
                BaseUri = uri,
                TableName = table,
                DisplayValue = displayValue
            };

            return builder.BuildSoap();
        }

        /// <summary>
        /// URI for WSDL
        /// </summary>
        public static Uri GetWsdlUri(Uri uri, string table, bool displayValue = true)
        {
            var builder = new ServiceNowUriBuilder
            {
                BaseUri = uri,
                TableName = table,
                DisplayValue = displayValue
            };

            return builder.BuildWsdl();
        }


        public Uri BaseUri { get; set; }
        public string TableName { get; set; }
        public bool DisplayValue { get; set; }

        /// <summary>
        /// URI for WSDL
        /// </summary>
        public Uri BuildWsdl()
        {
            // bool.ToString gives "True" or "False", so lowercasing yields "true" or "false" in
            // the query.
            var query = string.Format("displayvalue={0}&WSDL", DisplayValue.ToString().ToLower());
            return Build(query);
        }

        /// <summary>
        /// Endpoint for Web Service Requests
        /// </summary>
        public Uri BuildSoap()
        {
            var query = string.Format("displayvalue={0}&SOAP", DisplayValue.ToString().ToLower());
            return Build(query);
        }

        private Uri Build(string query)
        {
            // Setting Path replaces any path already on BaseUri, and Query replaces any existing
            // query; UriBuilder throws if BaseUri was never set.
            var uri = new UriBuilder(BaseUri)
            {
                Path = TableName + ".do",
                Query = query
            };

            return uri.Uri;
        }
    }
}
