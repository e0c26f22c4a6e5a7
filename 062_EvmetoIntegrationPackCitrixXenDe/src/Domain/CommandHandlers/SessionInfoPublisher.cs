/*
 * Publishes a single Session UID value; StopSessionCmdHandler uses it to echo back the session it
 * acted on.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class SessionInfoPublisher : IPsObjectPublisher
    {
        private readonly int _sessionUid;

        public SessionInfoPublisher(int sessionUid)
        {
            _sessionUid = sessionUid;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish("Session UID", _sessionUid);
        }
    }
}
