/*
 * Builds request URLs for three Nagios XI endpoints from one configuration and an optional filter
 * string, which is appended unchanged to the end of every URL.
 */
using System;
using System.Globalization;
using System.Web;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    public class UrlBuilder
    {
        private readonly string _filters;

        public UrlBuilder(ServiceConfiguration configuration, string filters = "")
        {
            Configuration = configuration;
            _filters = filters;
        }

        public ServiceConfiguration Configuration { get; }

        // Cmd for a list of commands: http://assets.nagios.com/downloads/nagiosxi/docs/API_Commands_List.pdf
        public string BuildUrlBackendApi(string cmd)
        {
            // Credentials are URL-encoded but cmd and the filter string are not, so both must
            // already be URL-safe, and a non-empty filter string needs its own leading '&'.
            var username = HttpUtility.UrlEncode(Configuration.UserName);
            var ticket = HttpUtility.UrlEncode(Configuration.Ticket);

            return string.Format(CultureInfo.InvariantCulture,
                "{0}/nagiosxi/backend/?cmd={1}&username={2}&ticket={3}{4}",
                Configuration.BaseServerUrl.Trim('/'), cmd, username, ticket, _filters);
        }

        public string BuildUrlCmdCgi(NagiosCommand cmd)
        {
            // The command enum goes in as its integer value, and cmd_mod is fixed at 2.
            return string.Format(CultureInfo.InvariantCulture,
                "{0}/nagios/cgi-bin/cmd.cgi?cmd_typ={1}&cmd_mod=2{2}",
                Configuration.BaseServerUrl.Trim('/'), (int) cmd, _filters);
        }

        public string BuildUrlRestApi(string cmd)
        {
            var key = HttpUtility.UrlEncode(Configuration.Key);

            return string.Format(CultureInfo.InvariantCulture,
                "{0}/nagiosxi/api/v1/objects/{1}?outputtype=xml&apikey={2}{3}",
                Configuration.BaseServerUrl.Trim('/'), cmd, key, _filters);
        }
    }
}
