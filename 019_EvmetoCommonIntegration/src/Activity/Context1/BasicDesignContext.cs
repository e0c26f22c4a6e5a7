/*
 * Gives design-time code a thin front over an IActivityDesigner for adding inputs, filters,
 * outputs and correlated data types, while the inherited indexer reads the inputs sent with a
 * redesign request. ChangedProperty records the property name the redesign request carried, so
 * callers can branch with Changed(name).
 */
namespace Evmeto.Common.Integration.Activity.Context1
{
    using Evmeto.Common.Integration.Activity.Null;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using System;

    public abstract class BasicDesignContext : InputContext
    {
        private readonly IActivityDesigner _activityDesigner;

        protected BasicDesignContext(IActivityDesigner activityDesigner, IRedesignRequest redesignRequest)
            : base(redesignRequest.RedesignInputs)
        {
            _activityDesigner = activityDesigner;
            ChangedProperty = redesignRequest.ChangedPropertyName;
        }

        /// <summary>
        /// Without a redesign request, NullRedesignRequest.Instance supplies both the inputs and
        /// the changed property name.
        /// </summary>
        protected BasicDesignContext(IActivityDesigner activityDesigner)
            : this(activityDesigner, NullRedesignRequest.Instance)
        {
            
        }

        public string ChangedProperty { get; private set; }

        public bool Changed(string name)
        {
            // Plain string equality is ordinal and case-sensitive, so "Name" does not match
            // "name".
            return ChangedProperty == name;
        }
        
        public IActivityInput WithInput(string name)
        {
            return _activityDesigner.AddInput(name);
        }

        public IActivityFilter WithFilter(string name)
        {
            return _activityDesigner.AddFilter(name);
        }

        public IActivityOutput WithOutput(string name)
        {
            return _activityDesigner.AddOutput(name);
        }

        public void WithActivityData(Type dataType)
        {
            _activityDesigner.AddCorellatedData(dataType);
        }
    }
}
