/*
 * Base for the lookup helpers, holding the XenDesktop core they query. It is set once by the
 * constructor and read-only to subclasses.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class Resolver
    {
        protected XenDesktop.Domain.Core.XenDesktop XenDesktop { get; private set; }

        public Resolver(XenDesktop.Domain.Core.XenDesktop xenDesktop)
        {
            XenDesktop = xenDesktop;
        }
        
    }

}
