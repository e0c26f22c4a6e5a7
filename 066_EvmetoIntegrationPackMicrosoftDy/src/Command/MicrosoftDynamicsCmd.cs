/*
 * Base for the Dynamics activity commands. It gives each command a sorted list of entity display
 * names that may be offered for one operation: create, update, retrieve, monitor or delete. Every
 * option list filters the design context's entities through a single EntitySupport object, which
 * is built from the connection's config file on first use and kept on the command instance.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;


namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Command
{
    public abstract class MicrosoftDynamicsCmd : ActivityCmdBase
    {
        protected IEnumerable<string> CreatableEntityOptions(IDesignContext ctx)
        {
            return GetOptions(ctx, e => EntitySupport(ctx).IsSupportedForCreate(e));
        }

        protected IEnumerable<string> UpdateableEntityOptions(IDesignContext ctx)
        {
            return GetOptions(ctx, e => EntitySupport(ctx).IsSupportedForUpdate(e));
        }

        protected IEnumerable<string> RetrievableEntityOptions(IDesignContext ctx)
        {
            return GetOptions(ctx, e => EntitySupport(ctx).IsSupportedForRetrieve(e));
        }

        protected IEnumerable<string> MonitorEntityOptions(IDesignContext ctx)
        {
            return GetOptions(ctx, e => EntitySupport(ctx).IsSupportedForMonitor(e));
        }

        protected IEnumerable<string> DeletableEntityOptions(IDesignContext ctx)
        {
            return GetOptions(ctx, e => EntitySupport(ctx).IsSupportedForDelete(e));
        }

        protected static string InternalEntityName(string displayName)
        {
            return Utils.LogicalEntityName(displayName);
        }

        /// <summary>
        /// Names are sorted with the default string comparison. The list is empty when no entity
        /// supports the operation.
        /// </summary>
        private static IEnumerable<string> GetOptions(IDesignContext ctx, System.Func<IEntityInfo, bool> supported)
        {
            var options = ctx.AllEntities.Where(supported).Select(e => e.DisplayName).ToList();

            options.Sort();

            return options;
        }

        /// <summary>
        /// Cached after the first call, so later calls reuse the support map and custom entity
        /// prefix read at that time, even when passed a different context.
        /// </summary>
        private EntitySupport _entitySupport;

        private EntitySupport EntitySupport(IDesignContext ctx)
        {
            if (_entitySupport != null)
            {
                return _entitySupport;
            }

            _entitySupport = new EntitySupport(ctx.ConfigFile.SupportMap, ctx.ConfigFile.CustomEntityPrefix);

            return _entitySupport;
        }
    }
}
