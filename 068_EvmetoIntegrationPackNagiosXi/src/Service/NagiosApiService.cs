/*
 * Gives one entry point to a Nagios XI server by forwarding every read query to a REST API client
 * and the single write operation to a command CGI client. The constructor creates both clients
 * from the same configuration, so those settings govern every call made through this object. Each
 * method passes its filter builder through unchanged and returns whatever the client returns.
 */
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData;
using Evmeto.IntegrationPack.NagiosXi.Domain;
using Evmeto.IntegrationPack.NagiosXi.Domain.Command;
using Evmeto.IntegrationPack.NagiosXi.Service;
using Evmeto.IntegrationPack.NagiosXi.Service.Xml;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// A front end for a Nagios XI server. It provides a mechanism to interface with the REST API and CGI commands.
    /// </summary>
    public class NagiosApiService : INagiosApiService
    {
        private readonly NagiosRestApiService _apiService;
        private readonly NagiosCmdCgiService _cmdCgiService;

        public NagiosApiService(ServiceConfiguration configuration)
        {
            // Exposed so callers can see which server settings this instance was built with; it
            // cannot be replaced after construction.
            Configuration = configuration;

            _apiService = new NagiosRestApiService(configuration);
            _cmdCgiService = new NagiosCmdCgiService(configuration);
        }

        public ServiceConfiguration Configuration { get; private set; }

        public ICollection<NagiosHost> GetHosts(IFilterBuilder filterBuilder)
        {
            return _apiService.GetHosts(filterBuilder);
        }

        /// <summary>
        /// Unlike the other queries, the group lookups require the REST-specific
        /// FilterBuilderRestApi rather than any IFilterBuilder.
        /// </summary>
        public ICollection<NagiosHostGroup> GetHostGroupsWithMembers(FilterBuilderRestApi filterBuilder)
        {
            return _apiService.GetHostGroupsWithMembers(filterBuilder);
        }

        public ICollection<NagiosHostStatus> GetHostStatus(IFilterBuilder filterBuilder)
        {
            return _apiService.GetHostStatus(filterBuilder);
        }

        public ICollection<NagiosService> GetServices(IFilterBuilder filterBuilder)
        {
            return _apiService.GetServices(filterBuilder);
        }

        public ICollection<NagiosServiceGroup> GetServiceGroupsWithMembers(FilterBuilderRestApi filterBuilder)
        {
            return _apiService.GetServiceGroupsWithMembers(filterBuilder);
        }

        public ICollection<NagiosServiceStatus> GetServiceStatus(IFilterBuilder filterBuilder)
        {
            return _apiService.GetServiceStatus(filterBuilder);
        }

        public ICollection<NagiosStateEntry> GetStateHistory(IFilterBuilder filterBuilder)
        {
            return _apiService.GetStateHistory(filterBuilder);
        }

        public ICollection<NagiosAlert> GetAlerts(IFilterBuilder filterBuilder)
        {
            return _apiService.GetAlerts(filterBuilder);
        }

        public ICollection<NagiosLogEntry> GetLogEntries(IFilterBuilder filterBuilder)
        {
            return _apiService.GetLogEntries(filterBuilder);
        }

        public ICollection<NagiosScheduledDowntime> GetScheduledDowntime(IFilterBuilder filterBuilder)
        {
            return _apiService.GetScheduledDowntime(filterBuilder);
        }

        /// <summary>
        /// This is the only method routed to the CGI client, and it returns nothing, so callers
        /// learn of a failure only through exceptions from that client.
        /// </summary>
        public void ExecuteCommand(NagiosCommand cmd, IFilterBuilder filterBuilder)
        {
            _cmdCgiService.ExecuteCommand(cmd, filterBuilder);
        }
    }
}
