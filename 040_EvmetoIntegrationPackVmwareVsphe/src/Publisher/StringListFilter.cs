/*
 * Tests a single filter value for membership in a list of strings. Include matches when the value
 * is present, and Exclude matches when it is absent. For example, with values {"a","b"}, Include
 * "b" gives true, while Exclude "b" gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class StringListFilter
    {
        private readonly IFilterCriteria _filter;

        /// <summary>
        /// Declares the relations this class accepts, combined as flags.
        /// </summary>
        public const Relation Relations = Relation.Include | Relation.Exclude;

        public StringListFilter(IFilterCriteria filter)
        {
            _filter = filter;
        }

        public bool IsMatchFor(IEnumerable<string> values)
        {
            // The criterion's value is read as a string, and Contains compares it with default,
            // case-sensitive string equality.
            var filterValue = _filter.Value.AsString();
            switch (_filter.Relation)
            {
                case Relation.Include:
                    if (values.Contains(filterValue)) return true;
                    break;
                case Relation.Exclude:
                    if (!values.Contains(filterValue)) return true;
                    break;
                default:
                    // Any relation besides Include or Exclude is rejected rather than treated as a
                    // non-match.
                    throw new ArgumentException(
                        $"Filter relation not supported {_filter.Relation} by {nameof(StringListFilter)}.");
            }

            return false;
        }
    }
}
