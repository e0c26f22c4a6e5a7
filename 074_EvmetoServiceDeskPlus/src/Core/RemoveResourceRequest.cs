/*
 * Sends an HTTP DELETE to the configured path through the base DeleteAsync helper and wraps the
 * parsed JSON reply in a ServiceDeskResponse; callers run it through the inherited Execute.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal sealed class RemoveResourceRequest : ServiceDeskRequest<ServiceDeskResponse>
    {
        public RemoveResourceRequest(IAuthenticator authenticator, ResourceType resourceType, string path)
            : base(authenticator, resourceType, path)
        {
        }

        protected override async Task<ServiceDeskResponse> ExecuteAsync()
        {
            // Typed dynamic, so the ServiceDeskResponse constructor is chosen at run time.
            dynamic response = await DeleteAsync().ConfigureAwait(false);
            return new ServiceDeskResponse(response);
        }
    }
}
