using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// What Design and Redesign add to the activity designer: properties, published data, and the
    /// filters, outputs, limit and sort order of a portal resource type.
    /// </summary>
    public abstract class DesignContextBase : ContextBase
    {
        private readonly IActivityDesigner _designer;

        protected DesignContextBase(IActivityDesigner designer, IAutomationPortalService portalService)
            : base(portalService)
        {
            _designer = Ensure.Any.IsNotNull(designer, nameof(designer));
        }

        public IActivityInput AddProperty(string name) => _designer.AddInput(name);

        public IActivityOutput AddPublishedData(string name) => _designer.AddOutput(name);

        public void AddFiltersFor<T>() where T : ResourceBase => new ActivityFilterDesigner(_designer).Design<T>();

        /// <summary>
        /// The outputs of one resource read by ID, including those only a get returns.
        /// </summary>
        public void AddOutputsFor<T>() where T : ResourceBase => new ActivityOutputDesigner(_designer) { GetAllProperties = true }.Design<T>();

        /// <summary>
        /// The outputs of each resource of a listing, without those only a get returns.
        /// </summary>
        public void AddOutputsForCollectionOf<T>() where T : ResourceBase => new ActivityOutputDesigner(_designer).Design<T>();

        public void AddLimitProperty() => AddProperty("Limit").NotRequired().WithDefaultValue(Constants.DefaultLimit);

        public void AddDescendingProperty() => AddProperty("Descending Order").NotRequired().WithBooleanBrowser().WithDefaultValue(true);

        public void AddOrderByProperty<T>(string defaultValue) where T : ResourceBase
        {
            AddProperty("Order By")
                .WithDefaultValue(defaultValue)
                .WithListBrowser(GetSortOrderOptions<T>())
                .NotRequired();
        }

        /// <summary>
        /// The names of the properties of T that the portal can sort by.
        /// </summary>
        public IEnumerable<string> GetSortOrderOptions<T>() where T : ResourceBase
        {
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => p.GetCustomAttribute<DiscoveryPropertyAttribute>())
                .Where(d => d != null && d.Sortable)
                .Select(d => d.LongName)
                .ToList();
        }
    }
}
