/*
 * Designs the activity for T by passing the "Default" parameter set name to the base designer; the
 * constructor hands its context and connection straight to the base.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal sealed class DefaultActivityDesigner<T> : ActivityDesignerBase<T>
    {
        public DefaultActivityDesigner(IDesignContext context, IHaloConnection connection)
            : base(context, connection)
        {
        }

        public override void DesignActivity()
        {
            DesignUsingParameterSet("Default");
        }
    }
}
