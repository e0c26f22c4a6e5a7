/*
 * Wraps a sequence of name/value pairs in an InputCollection and exposes them by name; a read of a
 * missing name returns RuntimeValue.Empty.
 */
namespace Evmeto.Common.Integration.Activity.Context1
{
    using Evmeto.Common.Integration.Activity.Request;
    using System.Collections.Generic;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public abstract class InputContext
    {
        protected InputContext(IEnumerable<KeyValuePair<string, IRuntimeValue>> inputs)
        {
            Inputs = new InputCollection(inputs);
        }

        protected InputCollection Inputs { get; private set; }

        public RuntimeValue this[string name]
        {
            get
            {
                RuntimeValue result;
                return Inputs.TryGetValue(name, out result)
                    ? result
                    : RuntimeValue.Empty;
            }
            set
            {
                // The setter has no missing-name fallback; whatever InputCollection's indexer does
                // for a new or existing name applies here.
                Inputs[name] = value;
            }
        }
    }
}
