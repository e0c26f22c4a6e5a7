/*
 * Runs an Orchestrator activity that sends an HTTP request described by a named entry in an XML
 * configuration file. Design offers only the list of entry names. Redesign, once a name has been
 * picked, adds that entry's inputs plus a fixed set of request and response outputs. Execute
 * checks the license, finds the same entry again, reads its inputs from the request into a data
 * bus, and passes them to a RequestSender together with the URI, certificate, protocol and
 * credential options. Every method reloads the file through LoadConfiguration rather than keeping
 * it in a field.
 */
using System;
using System.Linq;
using System.Net;
using Evmeto.NetworkMessaging.Configuration;
using Evmeto.NetworkMessaging.Publish;
using Evmeto.NetworkMessaging.Send;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Activities
{
    [Activity("Send Request", Description = "Send HTTP Request", ShowInputs = true, ShowFilters = false)]
    public class SendHttpActivity : RequestBase, IActivityWithRedesign
    {
        [ActivityConfiguration, ActivityOutput]
        public SendHttpOptions Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            var configurationList = LoadConfiguration().Requests.Select(c => c.Name);

            var builder = new InputOutputBuilder(designer);
            builder.AddConfiguration("Send Configuration", configurationList);
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var configurations = LoadConfiguration();

            var configurationName = request.Inputs["Send Configuration"].AsString();
            // Single throws when no entry has this name or when several do, so entry names must be
            // unique within the file.
            var configuration = configurations.Requests.Where(c => c.Name == configurationName).Single();

            using (new OpalisLogger(response))
            {
                var dataBus = new DataBus(request, response);
                dataBus.ReadInputs(configuration.Inputs);

                // A missing certificate becomes an empty string, not null, so the sender always
                // receives a string path.
                var sendContext = new SendContext(configuration, dataBus)
                {
                    ClientCertificate = Configuration.Certificate == null ? string.Empty : Configuration.Certificate.FullName,
                    IgnoreCertificateErrors = Configuration.IgnoreCertificateErrors,
                    SecurityProtocols = Configuration.SecurityProtocols
                };

                var requestSender = new RequestSender(new Uri(Configuration.Uri), Credentials, sendContext);
                requestSender.Send();
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var configurations = LoadConfiguration();

            var configurationList = from c in configurations.Requests select c.Name;

            // The value stays null until a configuration has been chosen, which leaves the
            // selector without a default.
            var configurationName = request.RedesignInputs.Contains("Send Configuration") ? request.RedesignInputs["Send Configuration"].AsString() : null;

            var builder = new InputOutputBuilder(designer);
            builder.AddConfigurationWithDefaultValue("Send Configuration", configurationList, configurationName);

            // Returning here shows only the selector; going on with a null name would make Single
            // below throw.
            if (!request.RedesignInputs.Contains("Send Configuration"))
            {
                return;
            }

            var configuration = configurations.Requests.Where(c => c.Name == configurationName).Single();
            builder.Design(configuration);

            // These output names match the constants in Fields and are published only after an
            // entry is chosen.
            designer.AddOutput("Message Body").AsString();

            designer.AddOutput("Request URL").AsString();
            designer.AddOutput("Query").AsString();
            designer.AddOutput("Http Method").AsString();
            designer.AddOutput("Content Type").AsString();
            designer.AddOutput("Content Encoding").AsString();
            designer.AddOutput("Content Length").AsString();

            designer.AddOutput("Response Text").AsString();
            designer.AddOutput("Response Uri").AsString();
            designer.AddOutput("Server").AsString();
            designer.AddOutput("Status Code").AsString();
            designer.AddOutput("Status Description").AsString();
        }

        private ICredentials Credentials
        {
            get
            {
                // A null or empty user name falls back to the default credentials of the running
                // process, and the password and domain are then ignored.
                if (!string.IsNullOrEmpty(Configuration.User))
                {
                    ICredentials credentials = new NetworkCredential(Configuration.User, Configuration.Password, Configuration.Domain);
                    return credentials;
                }

                return CredentialCache.DefaultCredentials;
            }
        }

        protected CustomRequests LoadConfiguration()
        {
            var serializer = new ConfigurationSerializer();
            var configurations = serializer.DeserializeFromFile(Configuration.ConfigurationFile);

            // A null result means the file could not be read as a configuration, so the activity
            // stops with an error.
            if (configurations == null)
            {
                throw new ApplicationException("XML configuration failed to load.  Please verify options menu");
            }

            return configurations;
        }
    }
}
