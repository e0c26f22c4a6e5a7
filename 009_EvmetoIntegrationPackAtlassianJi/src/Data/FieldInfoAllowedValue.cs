/*
 * Describes one allowed value of a field. Children stays null unless it is set.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    public class FieldInfoAllowedValue
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Key { get; set; }

        public IEnumerable<FieldInfoAllowedValueChildValue> Children { get; set; }
    }
}
