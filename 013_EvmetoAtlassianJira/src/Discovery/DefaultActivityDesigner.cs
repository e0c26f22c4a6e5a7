using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// The default activity designer for Jira
    /// </summary>
    public sealed class DefaultActivityDesigner : ActivityDesignerBase, IActivityDesigner
    {
        /// <inheritdoc />
        public DefaultActivityDesigner(IDesignContext context)
            : base(context)
        {
            // Intentionally blank
        }

        /// <inheritdoc />
        public override void DesignActivity()
        {
            // Selects the parameter set named Default for every activity using this designer.
            DesignUsingParameterSet("Default");
        }
    }
}
