/*
 * Handles an ActivityCommand in steps declared in this order: validate it, resolve its inputs,
 * then execute it, which returns a publisher.
 */
using System.Management.Automation;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface
{
    public interface IActivityCommandHandler
    {
        void Validate(Core.ActivityCommand command);
        void ResolveInputs(Core.ActivityCommand command);
        IPsObjectPublisher ExecuteCommand(Core.ActivityCommand command);
    }
}
