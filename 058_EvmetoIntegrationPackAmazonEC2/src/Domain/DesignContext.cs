/*
 * Holds the state for designing one activity: the EC2 client, the activity designer that receives
 * inputs and outputs, and the redesign request carrying the values entered earlier. Commands read
 * earlier values through the indexer or ValueOf, and add fields through WithInput, WithOutput and
 * WithFilters. Each new input starts with its earlier value as the default. A name passed to Reset
 * reads as empty from then on, even when the request holds a value for it.
 */
using System;
using System.Linq;
using Amazon.EC2;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using Evmeto.Common.Extensions;
using ICommand = Evmeto.IntegrationPack.Amazon.EC2.Common.ICommand;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    public class DesignContext : IDesignContext
    {
        readonly IAmazonEC2 _amazonClient;
        readonly IActivityDesigner _activityDesigner;
        readonly IRedesignRequest _redesignRequest;
        readonly List<string> _resetInputs = new List<string>(); 
        
        public DesignContext(IAmazonEC2 amazonClient, IActivityDesigner activityDesigner, IRedesignRequest request)
        {
            _amazonClient = amazonClient;
            _activityDesigner = activityDesigner;
            _redesignRequest = request;
        }

        /// <summary>
        /// Leaves the EC2 client null and uses the null redesign request, so inputs built from this
        /// context get a null client.
        /// </summary>
        public DesignContext(IActivityDesigner activityDesigner)
        {
            _activityDesigner = activityDesigner;
            _redesignRequest = NullRedesignRequest.Instance;
        }

        public IRuntimeValue this[string name]
        {
            get { return ValueOf(name); }
        }

        public void Reset(string name)
        {
            _resetInputs.Add(name);
        }

        public bool IsNullOrEmpty(string name)
        {
            // Checks only whether the request holds the name, and ignores Reset.
            return !_redesignRequest.RedesignInputs.Contains(name);
        }

        public bool IsChanged(string name)
        {
            return _redesignRequest.ChangedPropertyName == name;
        }

        public IRuntimeValue ValueOf(string name)
        {
            // Reset names are checked first, so they win over any value the request carries.
            if (_resetInputs.Contains(name))
                return NullRuntimeValue.Instance;

            IRuntimeValue value;
            if (!_redesignRequest.RedesignInputs.TryGetValue(name, out value))
                return NullRuntimeValue.Instance;

            return value;
        }

        public IInputDesignContext WithInput(string name)
        {
            IActivityInput input = _activityDesigner.AddInput(name);
            // The input is added first, and then its earlier value, converted to a string, becomes
            // its default, so a redesign keeps what was entered.
            return new InputDesignContext(_amazonClient, input).WithDefault (ValueOf(name).AsString());
        }

        public IInputDesignContext WithInput(string name, int index)
        {
            // For example, ("Tag", 2) gives the input name "Tag 2".
            string fullName = "{0} {1}".FormatWith(name, index);
            return WithInput(fullName);
        }

        public IInputDesignContext WithInput(string prefix, int index, string name)
        {
            // For example, ("Filter", 1, "Name") gives the input name "Filter 1 / Name".
            string fullname = "{0} {1} / {2}".FormatWith(prefix, index, name);
            return WithInput(fullname);
        }

        public IActivityOutput WithOutput(string name)
        {
            return _activityDesigner.AddOutput(name);
        }

        public IDesignContext WithFilters(IEnumerable<FilterMap> filters)
        {
            foreach(var filter in filters)
                filter.Design(_activityDesigner);

            return this;
        }

        /// <summary>
        /// Resolves the action by its category and display label and lets the command add its own
        /// fields to this context. An unknown label throws from the factory.
        /// </summary>
        public IDesignContext DesignCommand(string categoryName, string actionLabel)
        {
            var command = CommandFactory.Instance.CreateCommand(categoryName, actionLabel);
            // The new command gets this context, so its design sees the same redesign request and
            // reset list.
            command.Design(this);
            return this;
        }
    }
}
