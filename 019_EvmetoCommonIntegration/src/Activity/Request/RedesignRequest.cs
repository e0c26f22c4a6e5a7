/*
 * Builds a redesign request fluently on top of a wrapped ActivityRequest, which stores every input
 * and filter. WithInput and WithFilter return small builder objects that capture a name; their
 * terminal methods call the With overloads, which forward to the wrapped request and return this.
 * A chain like WithInput("A").SetTo(1).WithFilter("B").EqualTo(2) therefore keeps extending one
 * object. ChangedPropertyName is a standalone property that the wrapped request does not see.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class RedesignRequest : IRedesignRequest
    {
        /// <summary>
        /// Single source of state: RedesignInputs and Filters read through to this object, so they
        /// reflect every With call made so far.
        /// </summary>
        private ActivityRequest _activityRequest = new ActivityRequest();
        public InputCollection RedesignInputs => _activityRequest.Inputs;
        public FilterCollection Filters => _activityRequest.Filters;
        IInputCollection IRedesignRequest.RedesignInputs => RedesignInputs;

        public string ChangedPropertyName { get; set; }
        
        /// <summary>
        /// Records nothing by itself; the input is set only when SetTo or NotSet is called on the
        /// returned builder.
        /// </summary>
        public IInputBuilder<RedesignRequest> WithInput(string name)
        {
            return new InputBuilder(this, name);
        }

        /// <summary>
        /// Likewise, no filter is passed on until one of the comparison methods on the returned
        /// builder runs.
        /// </summary>
        public IFilterBuilder<RedesignRequest> WithFilter(string name)
        {
            return new FilterBuilder(this, name);
        }

        public RedesignRequest With(string name, object value)
        {
            _activityRequest.With(name, value);
            return this;
        }

        public RedesignRequest With(params IFilterCriteria[] filters)
        {
            _activityRequest.With(filters);
            return this;
        }

        /// <summary>
        /// Holds the parent and the input name so the value can be supplied in a later call.
        /// </summary>
        private class InputBuilder : IInputBuilder<RedesignRequest>
        {
            private RedesignRequest _parent;
            private string _name;
            public InputBuilder(RedesignRequest parent, string name)
            {
                _parent = parent;
                _name = name;
            }
            public RedesignRequest SetTo(object value)
            {
                return _parent.With(_name, value);
            }

            public RedesignRequest NotSet()
            {
                // Passes string.Empty as the value rather than leaving the input out, so the name
                // is still sent to the wrapped request.
                return _parent.With(_name, string.Empty);
            }
        }

        private class FilterBuilder : IFilterBuilder<RedesignRequest>
        {
            private RedesignRequest _parent;
            private string _name;
            public FilterBuilder(RedesignRequest parent, string name)
            {
                _parent = parent;
                _name = name;
            }

            /// <summary>
            /// Each comparison builds a criterion from the captured name and the given value, hands
            /// it to the parent's filter With overload, and returns the parent.
            /// </summary>
            public RedesignRequest EqualTo(object value)
            {
                return _parent.With(FilterCriteria.EqualTo(_name, value));
            }

            public RedesignRequest NotEqualTo(object value)
            {
                return _parent.With(FilterCriteria.NotEqualTo(_name, value));
            }

            public RedesignRequest GreaterThan(object value)
            {
                return _parent.With(FilterCriteria.GreaterThan(_name, value));
            }

            public RedesignRequest GreaterThanOrEqualTo(object value)
            {
                return _parent.With(FilterCriteria.GreaterThanOrEqualTo(_name, value));
            }

            public RedesignRequest LessThan(object value)
            {
                return _parent.With(FilterCriteria.LessThan(_name, value));
            }

            public RedesignRequest LessThanOrEqualTo(object value)
            {
                return _parent.With(FilterCriteria.LessThanOrEqualTo(_name, value));
            }

            /// <summary>
            /// The text-based operators below accept only string values, unlike the comparisons
            /// above.
            /// </summary>
            public RedesignRequest Matches(string value)
            {
                return _parent.With(FilterCriteria.Matches(_name, value));
            }

            public RedesignRequest DoesNotMatch(string value)
            {
                return _parent.With(FilterCriteria.DoesNotMatch(_name, value));
            }

            public RedesignRequest Contains(string value)
            {
                return _parent.With(FilterCriteria.Contains(_name, value));
            }

            public RedesignRequest DoesNotContain(string value)
            {
                return _parent.With(FilterCriteria.DoesNotContain(_name, value));
            }

            public RedesignRequest StartsWith(string value)
            {
                return _parent.With(FilterCriteria.StartsWith(_name, value));
            }

            public RedesignRequest EndsWith(string value)
            {
                return _parent.With(FilterCriteria.EndsWith(_name, value));
            }
        }
    }
}
