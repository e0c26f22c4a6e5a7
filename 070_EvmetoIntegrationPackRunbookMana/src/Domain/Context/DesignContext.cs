/*
 * Adapts the Orchestrator activity designer and the current input collection to IDesignContext.
 * Inputs added at design time start out holding whatever value is already stored under the same
 * name.
 */
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain.Context
{
    /// <summary>
    /// See <see cref="IDesignContext"/>.
    /// </summary>
    public class DesignContext : IDesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputCollection _inputs;

        public DesignContext(IActivityDesigner designer, IInputCollection inputs)
        {
            _designer = designer;
            _inputs = inputs;
        }

        public IActivityInput AddInput(string name)
        {
            var newInput = _designer.AddInput(name);
            // Pre-fills the new input with the stored value of the same name; a missing name falls
            // back to NullRuntimeValue.
            newInput.WithDefaultValue(GetInputValue(name).AsString());
            return newInput;
        }

        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        public void AddCorrelatedData(System.Type type)
        {
            _designer.AddCorellatedData(type);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            if (_inputs.Contains(name))
            {
                return _inputs[name];
            }

            // An absent input returns a shared null object rather than null, so callers such as
            // AddInput can call AsString without a null check.
            return NullRuntimeValue.Instance;
        }
    }
}
