/*
 * Builds the request URI once, the first time Uri is read. If the request has a path template
 * body, the built path is appended to the base URI. Without one, a GET gets a query string built
 * from the inputs. Any other method gets the base URI unchanged.
 */
using System;

namespace Evmeto.NetworkMessaging.Send
{
    public sealed class CustomUriBuilder
    {
        private readonly Configuration.CustomSendRequest _sendRequest;
        private readonly IDataBus _dataBus;
        private readonly Uri _baseUri;

        private readonly Lazy<Uri> _absoluteUri;

        public CustomUriBuilder(Uri baseUri, Configuration.CustomSendRequest sendRequest, IDataBus dataBus)
        {
            _sendRequest = sendRequest;
            _dataBus = dataBus;
            _baseUri = baseUri;
            // Lazy runs BuildAbsoluteUri once and caches the result. Inputs must be in the data
            // bus before the first read of Uri, because later changes are not picked up.
            _absoluteUri = new Lazy<Uri>(BuildAbsoluteUri);
        }

        public Uri Uri
        {
            get { return _absoluteUri.Value; }
        }

        private Uri BuildAbsoluteUri()
        {
            var builder = new UriBuilder(_baseUri);

            // The template path takes priority over the method, so a GET with a path template gets
            // no query string.
            if(!String.IsNullOrEmpty(_sendRequest.PathTemplate?.Body))
            {
                var pathBuilder = new UriPathBuilder(_sendRequest, _dataBus);
                builder.AppendPathSegments(pathBuilder.BuildPath());
                return builder.Uri;
            }

            if (Configuration.RequestMethod.Get != _sendRequest.Method)
            {
                return builder.Uri;
            }
            else
            {
                var queryBuilder = new UriQueryBuilder(_sendRequest.Inputs, _dataBus);
                var query = queryBuilder.BuildQuery();
                builder.Query = query;
                return builder.Uri;
            }
        }
    }
}
