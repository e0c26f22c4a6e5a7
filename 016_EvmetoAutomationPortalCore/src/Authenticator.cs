/*
 * Gets an access token by handing the work to a confidential authenticator built from the
 * settings, and turns MSAL client and service failures into the portal's own exception type.
 */
using EnsureThat;
using Microsoft.Identity.Client;

namespace Evmeto.AutomationPortal.Core
{
    public sealed class Authenticator : IAuthenticator
    {
        private readonly IAuthenticator _impl;
        public Authenticator(AutomationPortalSettings settings)
        {
            Ensure.Any.IsNotNull(settings, nameof(settings));
            _impl = new ConfidentialAuthenticator(settings);
        }

        public string Authenticate()
        {
            try
            {
                return _impl.Authenticate();
            }
            catch (MsalClientException e)
            {
                // The message and the original exception are both kept, so callers catch one
                // exception type while the MSAL detail stays in InnerException.
                throw new AutomationPortalCoreException(e.Message, e);
            }
            catch (MsalServiceException e)
            {
                throw new AutomationPortalCoreException(e.Message, e);
            }
        }
    }
}
