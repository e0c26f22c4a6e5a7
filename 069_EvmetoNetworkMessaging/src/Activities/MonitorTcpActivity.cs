/*
 * Orchestrator monitor activity that waits for TCP traffic, using options from MonitorTcpOptions.
 * Design and Redesign offer a text encoding and a control-character mode, add a
 * replacement-character input when the mode is Replace Characters, and declare correlated data.
 * Execute reads these inputs and creates and starts one TcpMonitor on the first call, keeping it
 * for later calls. It loops until the monitor triggers, then publishes the local address.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.NetworkMessaging.Monitor;

namespace Evmeto.NetworkMessaging.Activities
{
    [ActivityAttribute("Monitor TCP", Description = "Monitor TCP")]
    [ActivityMonitor]
    public class MonitorTcpActivity : RequestBase, IActivityWithRedesign
    {
        [ActivityConfiguration]
        [ActivityOutput]
        public MonitorTcpOptions Configuration { get; set; }

        [ActivityInput("Response Text", Optional=true)]
        public string ResponseText { get; set; }
        
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Text Encoding").WithListBrowser(TextEncoding.Names).WithDefaultValue("UTF-8");
            designer.AddInput("Control Character Handling").WithListBrowser(ControlCharacterHandling.Names).WithDefaultValue("Remove Characters").WithRedesign();
            designer.AddCorellatedData(typeof(Monitor.Data));
            Configuration.Design(designer);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            // Keeps the earlier encoding across redesign and defaults to UTF-8 the first time.
            var priorEncoding = request.RedesignInputs.Contains("Text Encoding") ? request.RedesignInputs["Text Encoding"].AsString() : "UTF-8";
            designer.AddInput("Text Encoding").WithListBrowser(TextEncoding.Names).WithDefaultValue(priorEncoding);

            var priorValue = request.RedesignInputs.Contains("Control Character Handling") ? request.RedesignInputs["Control Character Handling"].AsString() : null;
            designer.AddInput("Control Character Handling").WithListBrowser(ControlCharacterHandling.Names).WithDefaultValue(string.IsNullOrEmpty(priorValue) ? "Remove Characters" : priorValue).WithRedesign();
            Configuration.Design(designer);

            // Until a handling mode has been chosen, neither the replacement input nor the
            // correlated data is added.
            if (!request.RedesignInputs.Contains("Control Character Handling"))
                return;

            if (priorValue == "Replace Characters")
            {
                designer.AddInput("Replacement Character").WithDefaultValue("?");
            }
            designer.AddCorellatedData(typeof(Monitor.Data));
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            // The local address is passed to the monitor and published once it triggers.
            var localAddress = request.Inputs["Local Address"].AsString();
            var textEncoding = request.Inputs["Text Encoding"].AsString();
            var characterHandling = request.Inputs["Control Character Handling"].AsString();

            bool handleCharacters = false;
            string replacementCharacter =  "";

            // Only Replace Characters turns on replacement; any other mode leaves handleCharacters
            // false and the replacement text empty.
            if (!string.IsNullOrEmpty(characterHandling) && characterHandling == "Replace Characters")
            {
                handleCharacters = true;
                replacementCharacter = request.Inputs["Replacement Character"].AsString();
            }

            using (new OpalisLogger(response))
            {
                // The monitor is built once per activity instance, so inputs read on later calls
                // do not change it.
                if (_monitor == null)
                {
                    Logger.Instance.LogInfo("Creating new TCP monitor ...");
                    _monitor = new TcpMonitor(new TcpMonitorContent(localAddress, Configuration, ResponseText, textEncoding, handleCharacters, replacementCharacter));

                    Logger.Instance.LogInfo("Starting new monitor ...");
                    _monitor.Start();
                }

                bool triggered = false;

                // Blocks until ShouldTrigger returns true and calls it again each time it returns
                // false.
                while (!triggered)
                {
                    triggered = _monitor.ShouldTrigger(response);
                }

                response.Publish("Local Address", localAddress);
                
                Logger.Instance.LogInfo("Monitoring is triggering ...");
            }
        }

        private TcpMonitor _monitor;
    }
}
