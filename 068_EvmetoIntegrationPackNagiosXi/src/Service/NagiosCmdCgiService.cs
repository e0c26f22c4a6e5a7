using System;
using System.IO;
using System.Net;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Service.Xml;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Submits commands as GET requests with the configured credentials, and checks the returned
    /// page for the success text.
    /// </summary>
    public class NagiosCmdCgiService
    {
        private const string Get = "GET";

        private readonly CertificateValidator _certificateValidator;

        public NagiosCmdCgiService(ServiceConfiguration configuration)
        {
            _certificateValidator = new CertificateValidator(configuration);

            Configuration = configuration;

            // Changes the process-wide ServicePointManager setting, not just this instance.
            Utils.ConfigureSecurityProtocol(configuration);
        }

        public ServiceConfiguration Configuration { get; private set; }

        public void ExecuteCommand(NagiosCommand cmd, IFilterBuilder filterBuilder)
        {
            // Success is detected only by this literal text. Any other page, even with status 200,
            // becomes an exception.
            var response = GetResponse(CreateRequest(cmd, filterBuilder));

            if (!response.Contains("Your command request was successfully submitted"))
            {
                throw ExceptionFactory.NagiosHttpRequestException(ExtractErrorMessage(response));
            }
        }

        /// <summary>
        /// Joins the text after 'errorMessage'&gt; up to &lt;/DIV&gt; and the text after
        /// 'errorDescription'&gt; up to &lt;BR&gt;. If neither is found, or parsing throws, the
        /// whole response is returned.
        /// </summary>
        private static string ExtractErrorMessage(string response)
        {
            var extractedResponse = string.Empty;
            try
            {
                var errorMessageStart = response.IndexOf("'errorMessage'>", StringComparison.InvariantCultureIgnoreCase);

                if (errorMessageStart > 0)
                {
                    var errorMessageEnd = response.IndexOf("</DIV>", errorMessageStart, StringComparison.InvariantCultureIgnoreCase);

                    if (errorMessageEnd > 0)
                    {
                        extractedResponse += response.Substring(errorMessageStart + "'errorMessage'>".Length,
                            errorMessageEnd - errorMessageStart - "'errorMessage'>".Length);
                    }
                }


                errorMessageStart = response.IndexOf("'errorDescription'>", StringComparison.InvariantCultureIgnoreCase);

                if (errorMessageStart > 0)
                {
                    var errorMessageEnd = response.IndexOf("<BR>", errorMessageStart, StringComparison.InvariantCultureIgnoreCase);

                    if (errorMessageEnd > 0)
                    {
                        extractedResponse += response.Substring(errorMessageStart + "'errorDescription'>".Length,
                            errorMessageEnd - errorMessageStart - "'errorDescription'>".Length);
                    }
                }

                return extractedResponse.Length > 0 ? extractedResponse : response;
            }
            catch (Exception)
            {
                return response;
            }
        }

        /// <summary>
        /// A failed connection, a timeout or a non-success status throws from GetResponse. All of
        /// these are wrapped into the Nagios request exception.
        /// </summary>
        private static string GetResponse(WebRequest request)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                throw ExceptionFactory.NagiosHttpRequestException(e);
            }
            
            return response.ReadResponseText();
        }

        private HttpWebRequest CreateRequest(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = Get;
            // The value is in milliseconds, so 30 seconds becomes 30000.
            request.Timeout = Configuration.TimeoutSeconds * 1000;
            request.Credentials = new NetworkCredential(Configuration.UserName, Configuration.Password);

            if (Configuration.SkipCertificateValidation)
            {
                // Without this, the default validation applies and CertificateValidator is never
                // consulted.
                request.ServerCertificateValidationCallback = _certificateValidator.ValidateCertificate;
            }
            return request;
        }

        private HttpWebRequest CreateRequest(NagiosCommand cmd, IFilterBuilder filterBuilder)
        {
            var url = BuildUrl(cmd, filterBuilder);

            return CreateRequest(url);
        }

        private string BuildUrl(NagiosCommand cmd, IFilterBuilder filterBuilder)
        {
            // A null builder means the command is sent without filters.
            var filters = filterBuilder == null ? string.Empty : filterBuilder.BuildFilters();

            var urlBuilder = new UrlBuilder(Configuration, filters);

            return urlBuilder.BuildUrlCmdCgi(cmd);
        }
    }
}
