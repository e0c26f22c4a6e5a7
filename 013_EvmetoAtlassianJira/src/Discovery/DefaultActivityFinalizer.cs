using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public sealed class DefaultActivityFinalizer : ActivityFinalizerBase
    {
        /// <summary>Gets or sets the name of the parameter set to be created.</summary>
        /// <value>The name of the parameter set.</value>
        public string ParameterSetName { get; set; } = "Default";

        public DefaultActivityFinalizer(IFinalizeContext context) : base(context) { }

        /// <summary>
        /// Binds inputs using ParameterSetName, so a different set must be assigned before
        /// finalizing runs.
        /// </summary>
        public override void FinalizeActivity()
        {
            FinalizeUsingParameterSet(ParameterSetName);
        }
    }
}
