namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.Common.Integration.Activity.Null;
    using Evmeto.Common.Integration.Extensions;

    /// <summary>
    /// Design mode context.
    /// </summary>
    public class DesignContext : IDesignContext
    {
        private readonly IActivityDesigner _activityDesigner;
        private readonly IRedesignRequest _redesignRequest;
        private readonly ITfsClient _tfsClient;
        /// <summary>
        /// Inputs reset during this redesign; their stored values are ignored so the designer falls
        /// back to defaults.
        /// </summary>
        private readonly List<string> _resetInputs = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignContext"/> class.
        /// </summary>
        /// <param name="activityDesigner">The activity designer.</param>
        /// <param name="redesignRequest">The redesign parameters.</param>
        /// <param name="tfsClient">The TFS client.</param>
        public DesignContext(IActivityDesigner activityDesigner, IRedesignRequest redesignRequest, ITfsClient tfsClient)
        {
            _activityDesigner = activityDesigner;
            _redesignRequest = redesignRequest;
            _tfsClient = tfsClient;
        }

        /// <summary>
        /// Gets the design-time value for the specified input or filter name.
        /// </summary>
        /// <param name="name">Input or filter name.</param>
        /// <returns>Value.</returns>
        public IRuntimeValue this[string name]
        {
            get { return ValueOf(name); }
        }

        public IRuntimeValue ValueOf(string name)
        {
            // The reset check comes before the lookup, so a reset input reads as null even while a
            // value is still stored.
            if (_resetInputs.Contains(name))
            {
                // Value has been reset, so designer will use the default.
                return NullRuntimeValue.Instance;
            }
            
            return _redesignRequest.RedesignInputs.TryGetValue(name, out var value) ? value : NullRuntimeValue.Instance;
        }

        /// <summary>
        /// Determines whether the specified input or filter is null or empty.
        /// </summary>
        /// <param name="name">Input or filter name.</param>
        /// <returns>A value indicating whether the input/filter value is empty.</returns>
        public bool IsNullOrEmpty(string name)
        {
            // Tests only whether the key is present, so a stored empty string counts as not empty
            // here, unlike ValueOf's result.
            return !_redesignRequest.RedesignInputs.Contains(name);
        }

        /// <summary>
        /// Determines whether the specified input or filter has changed since the last time the activity was redesigned.
        /// </summary>
        /// <param name="name">Input or filter name.</param>
        /// <returns>A value indicating whether the input/filter value has changed.</returns>
        public bool IsChanged(string name)
        {
            // Only one property is reported as changed per redesign request, so at most one name
            // returns true.
            return _redesignRequest.ChangedPropertyName == name;
        }

        /// <summary>
        /// Resets the value for the specified input.
        /// </summary>
        /// <param name="name">Input or filter name.</param>
        public void Reset(string name)
        {
            _resetInputs.Add(name);
        }

        /// <summary>
        /// Adds a new input to the activity using the specified value for the input name.
        /// </summary>
        /// <param name="name">Name of the input.</param>
        /// <returns><see cref="IActivityInputContext"/> used to configure the input.</returns>
        public IActivityInputContext WithInput(string name)
        {
            // The current design-time value becomes the default, so existing choices survive a
            // redesign; a reset input gets the null value's string instead.
            return new ActivityInputContext(_activityDesigner.AddInput(name).WithDefaultValue(this[name].AsString()), _tfsClient);
        }

        /// <summary>
        /// Adds a new output to the activity using the specified value for the output name.
        /// </summary>
        /// <param name="name">Name of the output.</param>
        /// <returns><see cref="IActivityOutput"/> used to configure the output.</returns>
        public IActivityOutput WithOutput(string name)
        {
            return _activityDesigner.AddOutput(name);
        }

        /// <summary>
        /// Adds a new correlation for the activity.
        /// </summary>
        /// <param name="type">The type of data to which this result should be correlated.</param>
        public void WithCorrelatedData(Type type)
        {
            _activityDesigner.AddCorellatedData(type);
        }

        /// <summary>
        /// Adds a new filter to the activity using the specified value for the filter name.
        /// </summary>
        /// <param name="name">Name of the filter.</param>
        /// <returns><see cref="IActivityFilter"/> used to configure the filter.</returns>
        public IActivityFilter WithFilter(string name)
        {
            return _activityDesigner.AddFilter(name);
        }

        /// <summary>
        /// Returns an <see cref="ITfsDesignContext"/> to design activities targeting the specified collection.
        /// </summary>
        /// <param name="collectionName">The TFS collection name.</param>
        /// <returns>The design context for the collection.</returns>
        public ITfsDesignContext WithCollection(string collectionName)
        {
            // Every call builds a new context, so no state carries over between collections.
            return new TfsDesignContext(_activityDesigner, _tfsClient).WithCollection(collectionName);
        }
    }
}
