/*
 * Orchestrator monitor activity that waits for HTTP requests matching a named monitor
 * configuration read from an XML file. Design and Redesign read that file to offer the monitor
 * names. Once a name is chosen, Redesign adds that monitor's value sets and custom outputs plus a
 * fixed set of request outputs. Execute checks the license and routes log events to the response.
 * It builds and starts one HttpRequestMonitor on the first call, then loops until the monitor
 * reports a request that passes the activity's filters.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Linq;
using Evmeto.NetworkMessaging.Configuration;
using Evmeto.NetworkMessaging.Monitor;

namespace Evmeto.NetworkMessaging.Activities
{
    [ActivityAttribute("Monitor Request", Description = "Monitor HTTP Request")]
    [ActivityMonitor]
    public class MonitorHttpActivity : RequestBase, IActivityWithRedesign
    {
        /// <summary>
        /// Created on the first Execute and reused by later Execute calls on the same instance, so
        /// the context fixed at creation stays in force.
        /// </summary>
        private HttpRequestMonitor _monitor;

        [ActivityConfiguration]
        [ActivityOutput]
        public MonitorHttpOptions Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            var configurations = LoadConfiguration().Monitors.Select(c => c.Name);

            var inputOutputBuilder = new InputOutputBuilder(designer);
            inputOutputBuilder.AddConfiguration("Monitor Configuration", configurations);
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            using (new OpalisLogger(response))
            {
                CustomRequests customRequests = LoadConfiguration();

                var configurationName = request.Inputs["Monitor Configuration"].AsString();
                // Single throws unless exactly one monitor has this name.
                MonitorRequestConfiguration monitorConfiguration = customRequests.Monitors.Where(c => c.Name == configurationName).Single();

                Logger.Instance.LogInfo("Executing Monitor ...");

                if (_monitor == null)
                {
                    Logger.Instance.LogInfo("Creating new monitor ...");
                    // Realm, URI and security protocols come from the shared options, not from the
                    // per-activity inputs.
                    var monitorContext = new MonitorContext(monitorConfiguration)
                    {
                        Realm = Configuration.Realm, 
                        ServerUri = Configuration.Uri,
                        SecurityProtocols = Configuration.SecurityProtocols
                    };

                    _monitor = new HttpRequestMonitor(monitorContext);

                    Logger.Instance.LogInfo("Starting new monitor ...");
                    _monitor.Start();
                }

                bool triggered = false;
                
                // ShouldTrigger is called again each time it returns false. Execute does not
                // return until it reports true, and it is handed the filters and the response.
                while (!triggered)
                {
                    triggered = _monitor.ShouldTrigger(request.Filters, response);
                }

                Logger.Instance.LogInfo("Monitoring is triggering ...");
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            CustomRequests customRequests = LoadConfiguration();

            var types = customRequests.Monitors.Select(c => c.Name);
            // Null when no monitor has been picked yet, so the picker is added without a
            // preselected value.
            var monitorName = request.RedesignInputs.Contains("Monitor Configuration") ? request.RedesignInputs["Monitor Configuration"].AsString() : null;

            var inputOutputBuilder = new InputOutputBuilder(designer);
            inputOutputBuilder.AddConfigurationWithDefaultValue("Monitor Configuration", types, monitorName);

            // Without a pick the design holds only the picker.
            if (!request.RedesignInputs.Contains("Monitor Configuration"))
                return;

            MonitorRequestConfiguration monitorConfiguration = customRequests.Monitors.Where(c => c.Name == monitorName).Single();
            inputOutputBuilder.Design(monitorConfiguration);

            // These outputs follow the monitor's configured outputs for every monitor.
            designer.AddOutput("Accept Types").AsString();
            designer.AddOutput("Content Encoding").AsString();
            designer.AddOutput("Content Length").AsNumber();
            designer.AddOutput("Content Type").AsString();
            designer.AddOutput("Entity Body").AsString();
            designer.AddOutput("Http Method").AsString();
            designer.AddOutput("Is Authenticated").AsString();
            designer.AddOutput("Is Local").AsString();
            designer.AddOutput("Is Secure Connection").AsString();
            designer.AddOutput("Raw URL").AsString();
            designer.AddOutput("URL").AsString();
            designer.AddOutput("URLReferrer").AsString();
            designer.AddOutput("User Agent").AsString();
            designer.AddOutput("User Host Address").AsString();
            designer.AddOutput("User Host Name").AsString();
        }

        /// <summary>
        /// Reads the XML file named in the shared options on each call. A null result becomes an
        /// ApplicationException, so callers never receive null.
        /// </summary>
        protected CustomRequests LoadConfiguration()
        {
            var deserializer = new ConfigurationSerializer();

            var customRequests = deserializer.DeserializeFromFile(Configuration.ConfigurationFile);
            if (customRequests == null)
            {
                throw new System.ApplicationException("XML configuration failed to load.  Please verify options menu");
            }
            return customRequests;
        }
    }
}
