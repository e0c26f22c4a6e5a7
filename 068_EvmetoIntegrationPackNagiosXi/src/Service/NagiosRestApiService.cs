using System;
using System.Collections.Generic;
using System.Net;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Service.Xml;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Reads Nagios objects over GET. Each method pairs a REST endpoint name with the XML parser
    /// for its result.
    /// </summary>
    public class NagiosRestApiService
    {
        private const string Get = "GET";

        private readonly CertificateValidator _certificateValidator;

        public NagiosRestApiService(ServiceConfiguration configuration)
        {
            _certificateValidator = new CertificateValidator(configuration);

            Configuration = configuration;

            Utils.ConfigureSecurityProtocol(configuration);
        }

        public ServiceConfiguration Configuration { get; private set; }

        public ICollection<NagiosHost> GetHosts(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseHostList(GetResponse(CreateRequest("host", filterBuilder)));
        }

        public ICollection<NagiosHostGroup> GetHostGroupsWithMembers(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseHostGroupMembersList(GetResponse(CreateRequest("hostgroupmembers", filterBuilder)));
        }

        public ICollection<NagiosHostStatus> GetHostStatus(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseHostStatusList(GetResponse(CreateRequest("hoststatus", filterBuilder)));
        }

        public ICollection<NagiosService> GetServices(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseServiceList(GetResponse(CreateRequest("service", filterBuilder)));
        }

        public ICollection<NagiosServiceGroup> GetServiceGroupsWithMembers(FilterBuilderRestApi filterBuilder)
        {
            return NagiosXmlParser.ParseServiceGroupMembersList(GetResponse(CreateRequest("servicegroupmembers", filterBuilder)));
        }

        public ICollection<NagiosServiceStatus> GetServiceStatus(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseServiceStatusList(GetResponse(CreateRequest("servicestatus", filterBuilder)));
        }

        public ICollection<NagiosStateEntry> GetStateHistory(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseStateHistory(GetResponse(CreateRequest("statehistory", filterBuilder)));
        }

        /// <summary>
        /// Alerts and log entries use the same "logentries" endpoint. They differ only in the
        /// parser applied.
        /// </summary>
        public ICollection<NagiosAlert> GetAlerts(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseAlerts(GetResponse(CreateRequest("logentries", filterBuilder)));
        }

        public ICollection<NagiosLogEntry> GetLogEntries(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseLogEntries(GetResponse(CreateRequest("logentries", filterBuilder)));
        }

        public ICollection<NagiosScheduledDowntime> GetScheduledDowntime(IFilterBuilder filterBuilder)
        {
            return NagiosXmlParser.ParseScheduledDowntime(GetResponse(CreateRequest("downtime", filterBuilder)));
        }

        /// <summary>
        /// Any exception, including a non-success status, is rethrown wrapped as a Nagios request
        /// exception.
        /// </summary>
        private static string GetResponse(WebRequest request)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (System.Exception e)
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

            // Only when the flag is set is CertificateValidator attached. Otherwise the default
            // validation applies.
            if (Configuration.SkipCertificateValidation)
            {
                request.ServerCertificateValidationCallback = _certificateValidator.ValidateCertificate;
            }
            return request;
        }

        private HttpWebRequest CreateRequest(string cmd, IFilterBuilder filterBuilder)
        {
            var url = BuildUrl(cmd, filterBuilder);

            return CreateRequest(url);
        }

        private string BuildUrl(string cmd, IFilterBuilder filterBuilder)
        {
            // A null builder means the endpoint is queried without filters.
            var filters = filterBuilder == null ? string.Empty : filterBuilder.BuildFilters();

            var urlBuilder = new UrlBuilder(Configuration, filters);

            return urlBuilder.BuildUrlRestApi(cmd);
        }
    }
}
