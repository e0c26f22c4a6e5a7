/*
 * Disposable gateway that runs a PsRequest or raw script text and returns a PsResponse, with
 * runspace opening exposed as a separate call.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    public interface IPsGateway : IDisposable
    {
        PsResponse Execute(PsRequest request);
        PsResponse ExecuteScript(string script);
        void OpenRunspace();
    }
}
