using System.Linq;
using Evmeto.AutomationPortal.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Redesign: the designer plus the values chosen so far and the property whose change asked
    /// for the redesign.
    /// </summary>
    public sealed class RedesignContext : DesignContextBase
    {
        private readonly IRedesignRequest _request;

        public RedesignContext(IRedesignRequest request, IActivityDesigner designer, IAutomationPortalService portalService)
            : base(designer, portalService)
        {
            _request = request;
        }

        public string SearchBy => GetValueOrDefault<string>("Search By");

        public T GetValueOrDefault<T>(string name, T defaultValue = default) => _request.RedesignInputs.GetValueOrDefault(name, defaultValue);

        /// <summary>
        /// Whether the redesign comes from a change of one of the named properties.
        /// </summary>
        public bool IsChanged(params string[] names) => names.Contains(_request.ChangedPropertyName);
    }
}
