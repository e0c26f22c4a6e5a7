/*
 * Builds an in-memory IActivityRequest through fluent calls. Inputs are added with
 * WithInput(name).SetTo(value), WithInput(name).NotSet() or With(name, value), and each value is
 * wrapped in a RuntimeValue. Filters are added with WithFilter(name) followed by a comparison such
 * as EqualTo, which appends one FilterCriteria. The nested builders keep the parent and a name,
 * and every final call returns the parent so the chain can go on. The concrete and interface-typed
 * Inputs and Filters properties return the same two collection objects, which are created with the
 * request.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class ActivityRequest : IActivityRequest
    {
        public InputCollection Inputs
        {
            get => _inputs;
        }

        public FilterCollection Filters
        {
            get => _filters;
        }
        
        /// <summary>
        /// Explicit interface members return the same objects as the public properties, so a change
        /// made through either view shows in both.
        /// </summary>
        IInputCollection IActivityRequest.Inputs
        {
            get => _inputs;
        }
        
        IFilterCollection IActivityRequest.Filters
        {
            get => _filters;
        }

        /// <summary>
        /// Created once per request. The fields are readonly, but the collections fill up as With
        /// calls add to them.
        /// </summary>
        readonly InputCollection _inputs = new InputCollection();
        readonly FilterCollection _filters = new FilterCollection();


        /// <summary>
        /// A new builder on each call. Nothing is added until SetTo or NotSet is called on it.
        /// </summary>
        public IInputBuilder<ActivityRequest> WithInput(string name)
        {
            return new InputBuilder(this, name);
        }

        /// <summary>
        /// Nothing is added until one of the builder's comparison methods is called.
        /// </summary>
        public IFilterBuilder<ActivityRequest> WithFilter(string name)
        {
            return new FilterBuilder(this, name);
        }

        public ActivityRequest With(string name, object value)
        {
            // The value is wrapped in a RuntimeValue, so it is read back through the IRuntimeValue
            // accessors.
            Inputs.Add(name, new RuntimeValue(value));
            return this;
        }

        public ActivityRequest With(params IFilterCriteria[] filters)
        {
            // Appends in the given order, keeping duplicates, because FilterCollection is a List.
            // An empty call adds nothing.
            _filters.AddRange(filters);
            return this;
        }


        /// <summary>
        /// Keeps one input name until SetTo or NotSet writes it into the parent.
        /// </summary>
        class InputBuilder : IInputBuilder<ActivityRequest>
        {
            ActivityRequest _parent;
            string _name;

            public InputBuilder(ActivityRequest parent, string name)
            {
                _parent = parent;
                _name = name;
            }

            public ActivityRequest SetTo(object value)
            {
                return _parent.With(_name, value);
            }

            /// <summary>
            /// Stores an empty string rather than leaving the input out, so the name is still
            /// present in Inputs.
            /// </summary>
            public ActivityRequest NotSet()
            {
                return _parent.With(_name, string.Empty);
            }
        }


        /// <summary>
        /// Each method creates the FilterCriteria of the same name for the kept name and appends it
        /// to the parent. For example, WithFilter("Status").EqualTo("Open") adds one EqualTo
        /// criterion named Status.
        /// </summary>
        class FilterBuilder : IFilterBuilder<ActivityRequest>
        {
            ActivityRequest _parent;
            string _name;

            public FilterBuilder(ActivityRequest parent, string name)
            {
                _parent = parent;
                _name = name;
            }

            public ActivityRequest EqualTo(object value)
            {
                return _parent.With(FilterCriteria.EqualTo(_name, value));
            }

            public ActivityRequest NotEqualTo(object value)
            {
                return _parent.With(FilterCriteria.NotEqualTo(_name, value));
            }

            public ActivityRequest GreaterThan(object value)
            {
                return _parent.With(FilterCriteria.GreaterThan(_name, value));
            }

            public ActivityRequest GreaterThanOrEqualTo(object value)
            {
                return _parent.With(FilterCriteria.GreaterThanOrEqualTo(_name, value));
            }

            public ActivityRequest LessThan(object value)
            {
                return _parent.With(FilterCriteria.LessThan(_name, value));
            }

            public ActivityRequest LessThanOrEqualTo(object value)
            {
                return _parent.With(FilterCriteria.LessThanOrEqualTo(_name, value));
            }

            /// <summary>
            /// This method and the string comparisons after it take a string value, unlike the
            /// comparisons above, which take any object.
            /// </summary>
            public ActivityRequest Matches(string value)
            {
                return _parent.With(FilterCriteria.Matches(_name, value));
            }

            public ActivityRequest DoesNotMatch(string value)
            {
                return _parent.With(FilterCriteria.DoesNotMatch(_name, value));
            }

            public ActivityRequest Contains(string value)
            {
                return _parent.With(FilterCriteria.Contains(_name, value));
            }

            public ActivityRequest DoesNotContain(string value)
            {
                return _parent.With(FilterCriteria.DoesNotContain(_name, value));
            }

            public ActivityRequest StartsWith(string value)
            {
                return _parent.With(FilterCriteria.StartsWith(_name, value));
            }

            public ActivityRequest EndsWith(string value)
            {
                return _parent.With(FilterCriteria.EndsWith(_name, value));
            }
        }
    }
}
