/*
 * Provides the shared finalizer for request updates. It always binds the connection and request
 * number in the 'Default' set, then adds Values only if at least one of the activity's metadata
 * inputs has been set. Derived finalizers can override SetValuesParameter to change that last
 * step.
 */
using System.Linq;

using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public abstract class UpdateRequestFinalizer :
        ActivityFinalizerBase
    {
        protected UpdateRequestFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            ICommandActivityBuilder cmdBuilder = this.Context
                .UseParameterSet("Default")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("RequestNumber")
                .ToParameter("Request Number");

            this.SetValuesParameter(cmdBuilder);
        }

        protected virtual void SetValuesParameter(ICommandActivityBuilder cmdBuilder)
        {
            // When no dynamic input is set, Values is left unbound instead of being passed.
            if (this.HaveValuesToSet)
            {
                cmdBuilder.SetParameter("Values")
                    .ToHashTableExpression(new PowerShellFormatProvider());
            }
        }

        protected bool HaveValuesToSet
        {
            get
            {
                // Copied into a list once, so each input's FullName is checked against the same
                // snapshot of set parameters.
                var parametersThatAreSet = this.Context.ListParametersThatAreSet().ToList();

                // Inputs come from metadata keyed by the activity name; for example, with inputs A
                // and B where only B is set, Any returns true and Values is bound.
                return this.Provider.Metadata.GetInputs(this.Context.ActivityName)
                    .Any(input => parametersThatAreSet.Contains(input.FullName));
            }
        }
    }
}
