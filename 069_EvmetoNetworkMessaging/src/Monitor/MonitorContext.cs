/*
 * Holds the settings an HTTP monitor runs with and drives what happens to one captured request.
 * The listener reads ServerUri, Realm, SecurityProtocols, the authentication scheme and the reply
 * from here. PublishMonitorResponse builds a DataSet from the request body and query string,
 * filters it, and only when the filter allows it publishes the data followed by fixed request
 * fields.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Evmeto.NetworkMessaging.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    public class MonitorContext
    {
        public MonitorContext(MonitorRequestConfiguration configuration)
        {
            Configuration = configuration;
        }

        public MonitorRequestConfiguration Configuration { get; private set; }
        public string Realm { get; set; }
        public string ServerUri { get; set; }
        /// <summary>
        /// Reply content and content type come from the configuration and are read again for every
        /// request.
        /// </summary>
        public MonitorResponseConfiguration Response { get { return Configuration.Response; } }
        public string SecurityProtocols { get; set; }

        public AuthenticationSchemes AuthenticationScheme
        {
            get
            {
                // Names must match exactly in lower case: "Basic" with a capital, an unknown name
                // or null all fall through to Anonymous.
                switch (Configuration.AuthenticationScheme)
                {
                    case "anonymous":
                        return AuthenticationSchemes.Anonymous;
                    case "basic":
                        return AuthenticationSchemes.Basic;
                    case "digest":
                        return AuthenticationSchemes.Digest;
                    case "integrated":
                        return AuthenticationSchemes.IntegratedWindowsAuthentication;
                    case "negotiate":
                        return AuthenticationSchemes.Negotiate;
                    case "ntlm":
                        return AuthenticationSchemes.Ntlm;
                    case "none":
                        return AuthenticationSchemes.None;
                    default:
                        return AuthenticationSchemes.Anonymous;
                }
            }
        }

        public bool PublishMonitorResponse(MonitorResponse monitorResponse, IFilterCollection filters, IActivityResponse response)
        {
            // Check whether we have a request?
            // A request might not exist if we haven't actually received anything from a listening client
            if (monitorResponse != null)
            {
                // Build, filter, and publish our dataset iff we have a request!
                var builder = new DataSetBuilder(Configuration.Outputs, monitorResponse.EntityBody, monitorResponse.QueryString);
                // FilterSet removes rejected correlated rows from this same DataSet and returns
                // it. ShouldTrigger must come after FilterSet because it relies on the Common
                // match flag that filtering sets.
                DataSetFilter setFilter = new DataSetFilter(builder.BuildSet(), filters);
                var dataSet = setFilter.FilterSet();
                if (setFilter.ShouldTrigger())
                {
                    var publisher = new DataSetPublisher(dataSet, response);
                    publisher.PublishSet();

                    // Request fields are published after the dataset values, under fixed names.
                    response.Publish("Accept Types", monitorResponse.AcceptTypes);
                    response.Publish("Content Encoding", monitorResponse.ContentEncoding);
                    response.Publish("Content Length", monitorResponse.ContentLength);
                    response.Publish("Content Type", monitorResponse.ContentType);
                    response.Publish("Entity Body", monitorResponse.EntityBody);
                    response.Publish("Http Method", monitorResponse.HttpMethod);
                    response.Publish("Is Authenticated", monitorResponse.IsAuthenticated);
                    response.Publish("Is Local", monitorResponse.IsLocal);
                    response.Publish("Is Secure Connection", monitorResponse.IsSecureConnection);
                    response.Publish("Raw URL", monitorResponse.RawUrl);
                    response.Publish("URL", monitorResponse.Url);
                    response.Publish("URLReferrer", monitorResponse.UrlReferrer);
                    response.Publish("User Agent", monitorResponse.UserAgent);
                    response.Publish("User Host Address", monitorResponse.UserHostAddress);
                    response.Publish("User Host Name", monitorResponse.UserHostName);

                    // Returns true only when the data was published, and false for a null request
                    // or a filter rejection.
                    return true;
                }
            }

            return false;
        }
    }
}
