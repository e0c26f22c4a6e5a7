/*
 * Base for activity designers. Subclasses implement DesignActivity and use the protected helpers
 * to register discoveries, filters, outputs and parameters on one shared IDesignContext. They read
 * back the values set for discoveries from that context's Properties. Each filter or output helper
 * call builds a new SmartFilterDesigner or SmartOutputDesigner over the same context. The typed
 * and null-returning reads all rest on the string TryGetDiscovery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Internal;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    public abstract class ActivityDesignerBase : DiscoveryBase
    {
        private readonly IDesignContext _designContext;

        /// <summary>
        /// Lazy, so the portal's service list is requested only when a subclass first reads
        /// Services, and that result is reused for this instance afterwards.
        /// </summary>
        private readonly Lazy<IList<AutomationService>> _services;

        protected ActivityDesignerBase(IDesignContext context, IAutomationPortalService portalService) : base(portalService)
        {
            _designContext = Ensure.Any.IsNotNull(context, nameof(context));

            _services = new Lazy<IList<AutomationService>>(() => portalService
                                                                 .Services
                                                                 .List(null)
                                                                 .MapRange());
        }

        protected IList<AutomationService> Services => _services.Value;

        public abstract void DesignActivity();
        
        protected IDiscoveryParameterBuilder AddSmartDiscovery(string id) => _designContext.AddDiscovery(id);

        protected void AddSmartFilters<T>() where T : ResourceBase => new SmartFilterDesigner(_designContext).Design<T>();

        /// <summary>
        /// Converts the id with ToString, so an enum id registers under its name; a null id throws
        /// here.
        /// </summary>
        protected IActivityOutputBuilder AddSmartOutput(object id) => AddSmartOutput(id.ToString());

        protected IActivityOutputBuilder AddSmartOutput(string id) => _designContext.AddOutput(id);

        protected void AddSmartOutputsForCollection<T>() where T : ResourceBase => new SmartOutputDesigner(_designContext).Design<T>();

        /// <summary>
        /// GetAllProperties makes the output designer keep resource-typed properties and those
        /// flagged OnlyOnGet, which collection outputs skip.
        /// </summary>
        protected void AddSmartOutputsForObject<T>() where T : ResourceBase => new SmartOutputDesigner(_designContext)
            {
                GetAllProperties = true
            }
            .Design<T>();

        protected IActivityParameterBuilder AddSmartParameter(object id) => _designContext.AddParameter(id.ToString());

        protected string GetDiscovery(string propertyName)
        {
            return TryGetDiscovery<string>(propertyName, out string result)
                       ? result
                       : null;
        }

        /// <summary>
        /// Yields default(TResult) both for a missing key and for a failed conversion, so an int
        /// result of 0 cannot be told apart from a stored "0"; TryGetDiscovery separates the cases.
        /// </summary>
        protected TResult GetDiscovery<TResult>(string propertyName)
        {
            return TryGetDiscovery(propertyName, out TResult result)
                       ? result
                       : default(TResult);
        }
        
        /// <summary>
        /// True when any given name equals the context's changed property with ordinal,
        /// case-sensitive comparison; passing no names gives false.
        /// </summary>
        protected bool IsChanged(params string[] propertyNames)
        {
            return propertyNames.Any(x => x.Equals(_designContext.ChangedProperty, StringComparison.Ordinal));
        }

        /// <summary>
        /// The stored value is a string converted with Convert.ChangeType, so "5" becomes 5 for
        /// int. A missing key, or text that cannot be converted, returns false with
        /// default(TResult).
        /// </summary>
        protected bool TryGetDiscovery<TResult>(string propertyName, out TResult result)
        {
            if (TryGetDiscovery(propertyName, out string value))
            {
                try
                {
                    // Only format, cast and overflow failures are caught; any other exception from
                    // ChangeType reaches the caller.
                    result = (TResult)Convert.ChangeType(value, typeof(TResult));
                    return true;
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                }
            }

            result = default(TResult);
            return false;
        }

        protected bool TryGetDiscovery(string propertyName, out string result) => _designContext.Properties.TryGetValue(propertyName, out result);
    }
}
