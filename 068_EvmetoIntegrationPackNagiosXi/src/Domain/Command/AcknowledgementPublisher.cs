/*
 * Carries the outcome of an acknowledge run from DoExecute to the activity response;
 * ActivityCmdBase.Execute calls Publish once with the context's response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    public class AcknowledgementPublisher : IPublisher
    {
        private readonly bool _confirmed;
        private readonly string _hostName;
        private readonly string _objectType;
        private readonly string _serviceName;

        public AcknowledgementPublisher(string objectType, string hostName, string serviceName, bool confirmed)
        {
            _objectType = objectType;
            _hostName = hostName;
            _serviceName = serviceName;
            _confirmed = confirmed;
        }

        /// <summary>
        /// Writes five outputs. "Problem Acknowledged" and "Acknowledgement Removed" both carry the
        /// same confirmed flag, and "Service Name" is an empty string for host runs.
        /// </summary>
        public void Publish(IActivityResponse response)
        {
            response.Publish("Object Type", _objectType);
            response.Publish("Host Name", _hostName);
            response.Publish("Service Name", _serviceName);
            response.Publish("Problem Acknowledged", _confirmed);
            response.Publish("Acknowledgement Removed", _confirmed);
        }
    }
}
