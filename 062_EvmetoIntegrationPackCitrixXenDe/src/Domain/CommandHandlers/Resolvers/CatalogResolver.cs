/*
 * Looks up one catalog through the shared XenDesktop core and keeps its name and UID for the
 * caller to read after ResolveCatalog returns.
 */
using System.Management.Automation;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class CatalogResolver : Resolver
    {
        public string CatalogName { get; private set; }
        public int CatalogUid { get; private set; }

        public CatalogResolver(Core.XenDesktop xenDesktop) : base(xenDesktop)
        {
        }

        public void ResolveCatalog(string catalogUid, string catalogName)
        {
            PSObject catalog = null;

            // A non-empty UID wins over the name. If both are null or empty, nothing is queried
            // and the not-found exception is thrown.
            if (!string.IsNullOrEmpty(catalogUid))
                catalog = XenDesktop.GetCatalogByUid(catalogUid);
            else if (!string.IsNullOrEmpty(catalogName))
                catalog = XenDesktop.GetCatalogByName(catalogName);

            if (catalog == null)
                throw ExceptionFactory.CatalogNotFoundException(catalogUid, catalogName);

            // Both properties are set only after a successful lookup, so a failed call leaves any
            // earlier values unchanged.
            CatalogName = catalog.GetProperty<string>("Name");
            CatalogUid = catalog.GetProperty<int>("Uid");
        }

    }
}
