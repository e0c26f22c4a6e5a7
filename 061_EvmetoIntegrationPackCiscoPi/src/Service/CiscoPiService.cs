/*
 * Pages through the configured server's JSON data API for alarms, events, devices and access point
 * details, using Basic authentication. A public Get method builds or takes a Query, and GetItems
 * copies it and loops: GetBatch appends the query to the entity URL, CreateRequestWithCredentials
 * and CreateRequest build the HttpWebRequest, and SendRequest calls GetResponse, which retries
 * HTTP 503 replies. ReadResponseText returns the body, and JsonParser.ParseList turns it into
 * items plus paging data that moves FirstResult forward. Every request from one service instance
 * shares its CookieContainer, and enabling TLS 1.2 changes a process-wide setting.
 * CiscoPiServiceConfig holds the connection and paging settings, the derived URLs and the display
 * name tables, which are loaded lazily.
 */
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Cisco.Pi.Activities.ActivityData;
using Evmeto.IntegrationPack.Cisco.Pi.Domain;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

// ReSharper disable once CheckNamespace
namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public static class WebResponseExtensions
    {
        /// <summary>
        /// Returns the whole body as text, or an empty string when the response or its stream is
        /// null; the stream and the reader are both disposed before returning.
        /// </summary>
        public static string ReadResponseText(this WebResponse response)
        {
            string responseText = string.Empty;

            if (response == null)
            {
                return responseText;
            }

            using (var responseStream = response.GetResponseStream())
            {
                if (responseStream == null)
                {
                    return responseText;
                }

                using (var reader = new StreamReader(responseStream))
                {
                    responseText = reader.ReadToEnd();
                }
            }

            return responseText;
        }
    }

    /// <summary>
    /// Connection and paging settings for CiscoPiService; the numeric properties start at the
    /// Default constants, so usually only UserName, Password, Server and, for the display name
    /// tables, ConfigFilePath need setting.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    public class CiscoPiServiceConfig
    {
        public const int MaxBatchResultsDefault = 1000;
        public const int MaxTotalResultsDefault = 1000;
        public const int BatchIntervalMillisecondsDefault = 300;
        public const int RetryIntervalSecondsDefault = 5;
        public const int MaxRetryCountDefault = 5;
        public const int RequestTimeoutSecondsDefault = 60;
        public const bool SkipCertificateValidationDefault = false;

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Server { get; set; }

        public bool SkipCertificateValidation { get; set; }

        /// <summary>
        /// Converted to milliseconds for HttpWebRequest.Timeout in CreateRequest, so the default 60
        /// becomes 60000.
        /// </summary>
        public int RequestTimeoutSeconds { get; set; } = RequestTimeoutSecondsDefault;

        /// <summary>
        /// Page size sent as .maxResults by the parameterless Get methods; GetItems lowers it for a
        /// page when the query's MaxTotalResults is smaller.
        /// </summary>
        public int MaxBatchResults { get; set; } = MaxBatchResultsDefault;

        /// <summary>
        /// Pause after each page in GetItems, including the final one, unless MaxTotalResults was
        /// reached first.
        /// </summary>
        public int BatchIntervalMilliseconds { get; set; } = BatchIntervalMillisecondsDefault;

        /// <summary>
        /// Together with RetryIntervalSeconds this bounds the 503 retry loop: with the defaults, up
        /// to 5 extra attempts, each preceded by a 5 second sleep.
        /// </summary>
        public int MaxRetryCount { get; set; } = MaxRetryCountDefault;

        public int RetryIntervalSeconds { get; set; } = RetryIntervalSecondsDefault;

        public string ConfigFilePath { get; set; }

        public string AccessPointDetailsUrl => string.Format(CultureInfo.InvariantCulture, "https://{0}/webacs/api/v4/data/AccessPointDetails.json", Server);

        public string AlarmsUrl => string.Format(CultureInfo.InvariantCulture, "https://{0}/webacs/api/v4/data/Alarms.json", Server);

        public string EventsUrl => string.Format(CultureInfo.InvariantCulture, "https://{0}/webacs/api/v4/data/Events.json", Server);

        public string DevicesUrl => string.Format(CultureInfo.InvariantCulture, "https://{0}/webacs/api/v4/data/Devices.json", Server);

        private DisplayNameCollection _alarmCategories;
        /// <summary>
        /// Loaded from ConfigFilePath on first access and cached for the life of this object, so
        /// ConfigFilePath must point at an existing file by then or ConfigFileHelper throws
        /// CiscoPiServiceException.
        /// </summary>
        public DisplayNameCollection AlarmCategories => _alarmCategories ?? (_alarmCategories = ConfigFileHelper.GetAlarmCategories(ConfigFilePath));

        private DisplayNameCollection _alarmConditions;
        public DisplayNameCollection AlarmConditions => _alarmConditions ?? (_alarmConditions = ConfigFileHelper.GetAlarmConditions(ConfigFilePath));

        private DisplayNameCollection _eventCategories;
        public DisplayNameCollection EventCategories => _eventCategories ?? (_eventCategories = ConfigFileHelper.GetEventCategories(ConfigFilePath));

        private DisplayNameCollection _eventConditions;
        public DisplayNameCollection EventConditions => _eventConditions ?? (_eventConditions = ConfigFileHelper.GetEventConditions(ConfigFilePath));
    }

    public class CiscoPiService : ICiscoPiService
    {
        private const string Get = "GET";
        /// <summary>
        /// Shared by every request this instance creates, retries included, so cookies the server
        /// sets on one page are sent with the next.
        /// </summary>
        private CookieContainer _cookies = new CookieContainer();

        public CiscoPiService(CiscoPiServiceConfig config, IActivityLogger logger)
        {
            Config = config;
            Logger = logger;
        }

        public CiscoPiServiceConfig Config { get; }

        public IActivityLogger Logger { get; }

        /// <summary>
        /// The parameterless overloads build a query for the full result set, case-sensitive, with
        /// MaxBatchResults per page and no MaxTotalResults, so GetItems pages until the server's
        /// total count is reached.
        /// </summary>
        public ICollection<Alarm> GetAlarms()
        {
            var query = new Query
            {
                FullResultSet = true,
                CaseSensitive = true,
                MaxQueryResults = Config.MaxBatchResults,
            };

            return GetAlarms(query);
        }

        public ICollection<Alarm> GetAlarms(Query q)
        {
            return GetItems<Alarm>(q, Config.AlarmsUrl, "alarmsDTO");
        }

        public ICollection<Event> GetEvents()
        {
            var query = new Query
            {
                FullResultSet = true,
                CaseSensitive = true,
                MaxQueryResults = Config.MaxBatchResults,
            };

            return GetEvents(query);
        }

        public ICollection<Event> GetEvents(Query q)
        {
            return GetItems<Event>(q, Config.EventsUrl, "eventsDTO");
        }

        public ICollection<Device> GetDevices()
        {
            var query = new Query
            {
                FullResultSet = true,
                CaseSensitive = true,
                MaxQueryResults = Config.MaxBatchResults,
            };

            return GetDevices(query);
        }

        public ICollection<Device> GetDevices(Query q)
        {
            return GetItems<Device>(q, Config.DevicesUrl, "devicesDTO");
        }

        public ICollection<AccessPointDetails> GetAccessPointDetails()
        {
            var query = new Query
            {
                FullResultSet = true,
                CaseSensitive = true,
                MaxQueryResults = Config.MaxBatchResults,
            };

            return GetAccessPointDetails(query);
        }

        public ICollection<AccessPointDetails> GetAccessPointDetails(Query q)
        {
            return GetItems<AccessPointDetails>(q, Config.AccessPointDetailsUrl, "accessPointDetailsDTO");
        }

        /// <summary>
        /// Collects pages until either the server's total count or the query's MaxTotalResults is
        /// met. Trace with pages of 1000, a cap of 2500 and a server count of 5000: pages start at
        /// 0, 1000 and 2000, the third page is trimmed to 500 items, and the loop breaks at 2500.
        /// </summary>
        public ICollection<T> GetItems<T>(Query q, string baseUrl, string itemDto)
        {
            // Works on a copy, so advancing FirstResult and lowering MaxQueryResults leave the
            // caller's query untouched.
            Query queryDup = new Query(q);

            // A page never needs to be larger than the total cap: MaxTotalResults 300 with
            // MaxQueryResults 1000 sends .maxResults=300.
            if (queryDup.MaxTotalResults is { } && queryDup.MaxQueryResults > queryDup.MaxTotalResults)
            {
                queryDup.MaxQueryResults = (int)queryDup.MaxTotalResults;
            }

            var totalItemCount = 0;
            List<T> retrievedItems = new List<T>();

            do
            {
                ParseResult<T> parseResult = GetBatch<T>(baseUrl, itemDto, queryDup);
                UpdateRetrievedItems(queryDup, retrievedItems, parseResult.Items);

                // Stop as soon as the cap is met, without sleeping or fetching another page.
                if (queryDup.MaxTotalResults is { } && retrievedItems.Count >= queryDup.MaxTotalResults)
                {
                    break;
                }

                // The server's @count is the full number of matching items; the loop runs until
                // that many are collected, and a count of 0 ends it after one page.
                totalItemCount = parseResult.TotalCount;

                // @last is the index of this page's final item, so the next page starts right
                // after it: a page ending at 999 gives FirstResult 1000.
                if (parseResult.Last is { })
                {
                    queryDup.FirstResult = (int)parseResult.Last + 1;
                }

                Thread.Sleep(Config.BatchIntervalMilliseconds);
            } while (retrievedItems.Count < totalItemCount);

            return retrievedItems;
        }

        private ParseResult<T> GetBatch<T>(string baseUrl, string itemDto, Query query)
        {
            // The Query converts to its URL-encoded parameter string, which is appended after '?'.
            var entityRestUrl = baseUrl + "?" + query; 
            HttpWebRequest request = CreateRequestWithCredentials(Get, entityRestUrl);
            string responseText = SendRequest(request);
            return JsonParser.ParseList<T>(responseText, itemDto);
        }

        /// <summary>
        /// Adds items one at a time only when the whole page would overshoot MaxTotalResults: with
        /// 2000 held, a cap of 2500 and 1000 new items, only the first 500 are added.
        /// </summary>
        private static void UpdateRetrievedItems<T>(Query query, List<T> retrievedItems, ICollection<T> newItems)
        {
            if (query.MaxTotalResults is { } && retrievedItems.Count + newItems.Count > query.MaxTotalResults)
            {
                foreach (var item in newItems)
                {
                    if (retrievedItems.Count >= query.MaxTotalResults)
                    {
                        break;
                    }

                    retrievedItems.Add(item);
                }
            }
            else
            {
                retrievedItems.AddRange(newItems);
            }
        }

        private HttpWebRequest CreateRequestWithCredentials(string requestType, string requestUrl)
        {
            HttpWebRequest request = CreateRequest(requestType, new Uri(requestUrl));

            request.PreAuthenticate = true;

            // The Basic Authorization header is added directly, so each request, the first
            // included, carries credentials without waiting for a challenge.
            request.Headers.Add("Authorization", "Basic " + EncodeCredentials(Config.UserName, Config.Password));

            return request;
        }

        private HttpWebRequest CreateRequest(string requestType, Uri requestUri)
        {
            if (IsHttps(requestUri)) {
                // SecurityProtocol is process-wide; OR-ing in TLS 1.2 keeps any protocols already
                // enabled and affects every other connection the process makes.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }

            var request = (HttpWebRequest)WebRequest.Create(requestUri);

            request.Method = requestType;
            request.ContentType = "text/xml";
            request.Accept = "text/xml";
            request.Timeout = Config.RequestTimeoutSeconds * 1000;

            request.CookieContainer = _cookies;

            // Configure the request to ignore certificate validation errors, and
            // instead use a callback to evaluate the certificate itself
            if (IsHttps(requestUri) && Config.SkipCertificateValidation)
            {
                request.ServerCertificateValidationCallback += ValidateCertificate;
            }

            return request;
        }

        private static bool IsHttps(Uri requestUri)
        {
            return requestUri.Scheme.StartsWith(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
        }

        private bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (Config.SkipCertificateValidation)
            {
                // If SkipCertificateValidation is true, always return true for the configured host
                if (sender is HttpWebRequest request && request.Host.StartsWith(Config.Server, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Overridable point for the test subclasses. It returns the response body or turns a
        /// WebException into the exception built by ExceptionFactory, using the server's error
        /// message when the error body can be parsed.
        /// </summary>
        protected virtual string SendRequest(WebRequest request)
        {
            try
            {
                return GetResponse(request).ReadResponseText();
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    throw ExceptionFactory.CiscoPiRequestException(ex.Message, ex);
                }

                string responseText = ex.Response.ReadResponseText();
                if (responseText.IsNullOrEmpty())
                {
                    throw ExceptionFactory.CiscoPiRequestException(ex.Message, ex);
                }

                // ParseError throws JsonReaderException for a body that is not JSON; in that case
                // the transport message is used instead, and the original WebException is still
                // passed as the inner exception.
                try
                {
                    throw ExceptionFactory.CiscoPiRequestException(JsonParser.ParseError(responseText), ex);
                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    throw ExceptionFactory.CiscoPiRequestException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Makes one attempt and hands over to RetryGetResponse only for an HTTP 503; any other
        /// failure is rethrown unchanged.
        /// </summary>
        private WebResponse GetResponse(WebRequest request)
        {
            /*
             * Cisco PI may return an HTTP 503 on the first poll after initial authentication
             */
            try
            {
                return TryGetResponse(request);
            }
            catch (WebException ex)
            {
                if (!ShouldRetry(ex))
                {
                    throw;
                }

                // Try to recover only if the status code suggests the scenario above
                ReportError(ex, @"Service Unavailable error, retrying ...");
                return RetryGetResponse(request, ex);
            }
        }

        private WebResponse TryGetResponse(WebRequest request)
        {
            Logger.LogInfo(string.Format(@"Sending HTTP request: {0}", request.RequestUri));
            var response = request.GetResponse();
            Logger.LogInfo(@"HTTP request successful.");
            return response;
        }

        private static bool ShouldRetry(WebException ex)
        {
            // Timeouts and connection failures carry no response, so they are never retried.
            var response = (HttpWebResponse)ex.Response;
            if (response == null)
            {
                return false;
            }

            return response.StatusCode == HttpStatusCode.ServiceUnavailable;
        }

        /// <summary>
        /// Each attempt sleeps first and then sends a fresh request with the same method and URI,
        /// because the original request has already been sent. If every one of the MaxRetryCount
        /// attempts returns 503, the first exception is thrown; with MaxRetryCount 0 that happens
        /// at once.
        /// </summary>
        private WebResponse RetryGetResponse(WebRequest request, Exception initialEx)
        {
            var retryInterval = Config.RetryIntervalSeconds * 1000;
            var maxRetryCount = Config.MaxRetryCount;

            for (var retryAttempt = 1; retryAttempt <= maxRetryCount; retryAttempt++)
            {
                try
                {
                    Thread.Sleep(retryInterval);

                    var retryRequest = CreateRequestWithCredentials(request.Method, request.RequestUri.ToString());
                    return TryGetResponse(retryRequest);
                }
                catch (WebException ex)
                {
                    if (!ShouldRetry(ex))
                    {
                        throw;
                    }

                    ReportError(ex, string.Format("Service Unavailable error on retry {0}", retryAttempt));
                    // Releases the failed response before the next attempt.
                    ex.Response.Close();
                }
            }

            // If retry didn't work still, just give up and throw the first exception we got
            throw initialEx;
        }

        /// <summary>
        /// Builds the Basic credential: "userName:password" encoded as ISO-8859-1 bytes, then
        /// Base64.
        /// </summary>
        private static string EncodeCredentials(string userName, string password)
        {
            return Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(userName + ":" + password));
        }

        /// <summary>
        /// Writes the failure to the info log and also reports it as a warning, so it shows in the
        /// activity output.
        /// </summary>
        private void ReportError(Exception ex, string summary)
        {
            Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "{0}. {1}", summary, ex.Message));
            Logger.ReportWarning(summary, ex.Message);
        }
    }
}
