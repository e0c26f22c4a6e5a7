/*
 * Copies optional user fields from an activity's inputs onto a SharePoint User. Only inputs
 * present in the execution context are applied, so absent ones leave current values unchanged; the
 * caller must still call Update and execute the query.
 */
using Microsoft.SharePoint.Client;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class UpdateSiteUserProperties
    {
        private readonly Domain.IExecuteContext _ctx;

        public UpdateSiteUserProperties(Domain.IExecuteContext ctx)
        {
            _ctx = ctx;
        }

        public void SetUserProperties(User user)
        {
            if (_ctx.ContainsInput("User Title"))
                user.Title = _ctx["User Title"].AsString();
            if (_ctx.ContainsInput("User Email"))
                user.Email = _ctx["User Email"].AsString();
            if (_ctx.ContainsInput("Is Admin User"))
                user.IsSiteAdmin = _ctx["Is Admin User"].AsBoolean();
        }
    }
}
