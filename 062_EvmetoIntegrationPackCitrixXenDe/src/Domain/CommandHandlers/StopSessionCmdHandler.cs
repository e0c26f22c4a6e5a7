/*
 * Stops one session by UID. Validate requires Session UID, and ExecuteCommand reads it as an
 * integer, calls XenDesktop.StopSession and publishes the same UID back.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class StopSessionCmdHandler : CmdHandlerBase
    {
        public StopSessionCmdHandler(IPsGateway psGateway, IActivityLogger logger) : base(psGateway, logger)
        {
        }

        public override void Validate(ActivityCommand command)
        {
            base.Validate(command);
            ValidateRequiredProperty(command, "Session UID");
        }

        /// <summary>
        /// There is no ResolveInputs override, so the UID goes to StopSession without being looked
        /// up first.
        /// </summary>
        public override IPsObjectPublisher ExecuteCommand(ActivityCommand command)
        {
            var sessionUid = command.GetPropertyValue<int>("Session UID");

            XenDesktop.StopSession(sessionUid);

            return new SessionInfoPublisher(sessionUid);
        }
    }
}
