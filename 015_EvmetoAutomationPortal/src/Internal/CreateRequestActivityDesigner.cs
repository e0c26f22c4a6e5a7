using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// This class has no members or behaviour yet. It only has an empty constructor.
    /// </summary>
    public sealed class CreateRequestActivityDesigner
    {
        /// <summary>
        /// Initializes an instance of the <see cref="CreateRequestActivityDesigner"/> type.
        /// </summary>
        public CreateRequestActivityDesigner()
        {
        }
    }
}
