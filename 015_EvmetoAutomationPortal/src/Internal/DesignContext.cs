using Evmeto.AutomationPortal.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Contains helper methods built on top of the automation portal services.
    /// </summary>
    public sealed class DesignContext : DesignContextBase
    {
        /// <summary>
        /// Initializes the context base type.
        /// </summary>
        /// <param name="designer">The activity designer.</param>
        /// <param name="portalService">The automation portal service.</param>
        public DesignContext(IActivityDesigner designer, IAutomationPortalService portalService)
            : base(designer, portalService)
        {
        }
    }
}
