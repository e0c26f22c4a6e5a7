/*
 * A list of filter criteria that also acts as an IFilterCollection. A named value matches when
 * every criterion with that name accepts it, and a name with no criteria always matches. An object
 * is tested through its public properties that carry ActivityFilterAttribute, each under the
 * attribute's name or, failing that, the property name. The Filter methods keep the values that
 * match. With(name) returns a builder that appends criteria to this list and returns it for
 * chaining.
 */
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class FilterCollection : List<IFilterCriteria>, IFilterCollection
    {
        /// <summary>
        /// Uses the single-argument Matches for each item, so the item is judged by its attributed
        /// properties. A value such as an int has none and always passes.
        /// </summary>
        public ICollection<T> Filter<T>(IEnumerable<T> values)
        {
            return values.Where(x => Matches(x)).ToList();
        }
        
        public ICollection<T> Filter<T>(string name, IEnumerable<T> values)
        {
            return values.Where(x => Matches(name, x)).ToList();
        }
        
        /// <summary>
        /// Delegates to the generic form with T set to object. The result is a List&lt;object&gt;,
        /// which satisfies ICollection.
        /// </summary>
        public ICollection Filter(string name, IEnumerable values)
        {
            return Filter(name, values.Cast<object>()).ToList();
        }

        public ICollection Filter(IEnumerable values)
        {
            return Filter(values.Cast<object>()).ToList();
        }
        
        /// <summary>
        /// Criteria with the same name are combined with All, and names are compared with ==, which
        /// is ordinal and case-sensitive. For example, with Size &gt; 10 and Size &lt; 20, the
        /// value 15 passes both and gives true, while 25 fails one and gives false. When no
        /// criterion has the name, All on an empty sequence returns true.
        /// </summary>
        public bool Matches(string name, object value)
        {
            return this.Where(x => x.Name == name).All(x => x.Matches(value));
        }

        /// <summary>
        /// The value must not be null, because GetType on null throws NullReferenceException.
        /// Properties without the attribute are skipped.
        /// </summary>
        public bool Matches(object value)
        {
            foreach (var vProperty in value.GetType().GetProperties())
            {
                // Looks up the attribute through the GetAttribute extension, with inherit set to
                // true.
                var vType = vProperty.GetAttribute<ActivityFilterAttribute>(true);
                if (vType != null)
                {
                    // When the attribute's Name is null or whitespace, the property's own name is
                    // used. An unnamed [ActivityFilter] on Status is therefore matched against
                    // criteria named Status.
                    var vName = (vType.Name).IfNullOrWhiteSpace(vProperty.Name);
                    // Every attributed property must match.
                    if (!Matches(vName, vProperty.GetValue(value, null)))
                        return false;
                }
            }

            // An object with no attributed properties, or all of them matching, matches.
            return true;
        }

        /// <summary>
        /// A new builder on each call. Criteria are added only when one of its comparison methods
        /// runs.
        /// </summary>
        public IFilterBuilder<FilterCollection> With(string name)
        {
            return new FilterBuilder(this, name);
        }

        /// <summary>
        /// Each method adds one criterion for the kept name and returns the collection itself, so
        /// calls can be chained, for example
        /// With("Size").GreaterThan(10).With("Size").LessThan(20).
        /// </summary>
        class FilterBuilder : IFilterBuilder<FilterCollection>
        {
            readonly FilterCollection _parent;
            readonly string _name;

            public FilterBuilder(FilterCollection parent, string name)
            {
                _parent = parent;
                _name = name;
            }

            public FilterCollection EqualTo(object value)
            {
                _parent.Add(FilterCriteria.EqualTo(_name, value));
                return _parent;
            }

            public FilterCollection NotEqualTo(object value)
            {
                _parent.Add(FilterCriteria.NotEqualTo(_name, value));
                return _parent;
            }

            public FilterCollection GreaterThan(object value)
            {
                _parent.Add(FilterCriteria.GreaterThan(_name, value));
                return _parent;
            }

            public FilterCollection GreaterThanOrEqualTo(object value)
            {
                _parent.Add(FilterCriteria.GreaterThanOrEqualTo(_name, value));
                return _parent;
            }

            public FilterCollection LessThan(object value)
            {
                _parent.Add(FilterCriteria.LessThan(_name, value));
                return _parent;
            }

            public FilterCollection LessThanOrEqualTo(object value)
            {
                _parent.Add(FilterCriteria.LessThanOrEqualTo(_name, value));
                return _parent;
            }

            public FilterCollection Matches(string value)
            {
                _parent.Add(FilterCriteria.Matches(_name, value));
                return _parent;
            }

            public FilterCollection DoesNotMatch(string value)
            {
                _parent.Add(FilterCriteria.DoesNotMatch(_name, value));
                return _parent;
            }

            public FilterCollection Contains(string value)
            {
                _parent.Add(FilterCriteria.Contains(_name, value));
                return _parent;
            }

            public FilterCollection DoesNotContain(string value)
            {
                _parent.Add(FilterCriteria.DoesNotContain(_name, value));
                return _parent;
            }

            public FilterCollection StartsWith(string value)
            {
                _parent.Add(FilterCriteria.StartsWith(_name, value));
                return _parent;
            }

            public FilterCollection EndsWith(string value)
            {
                _parent.Add(FilterCriteria.EndsWith(_name, value));
                return _parent;
            }
        }
    }
}
