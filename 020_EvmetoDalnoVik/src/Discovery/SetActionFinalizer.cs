/*
 * Binds the single 'Default' set of the action update command, taking the connection and action ID
 * from the designer parameters. Values is always bound as a hashtable expression of the dynamic
 * inputs formatted by PowerShellFormatProvider.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class SetActionFinalizer : 
        ActivityFinalizerBase
    {
        public SetActionFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            this.Context
                .UseParameterSet("Default")
                    .SetParameter("Connection")
                        .ToParameter("Connection")
                    .SetParameter("ActionId")
                        .ToParameter("Action ID")
                    .SetParameter("Values")
                        .ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
