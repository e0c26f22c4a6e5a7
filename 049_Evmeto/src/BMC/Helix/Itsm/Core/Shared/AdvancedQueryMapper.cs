/*
 * Rewrites a query by replacing each quoted field label with that field's ID, for every field
 * whose label differs from its name, one field after another.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public sealed class AdvancedQueryMapper
    {
        private readonly IHelixFormResource _formResource;

        public AdvancedQueryMapper(IHelixFormResource formResource)
        {
            _formResource = Ensure.Any.IsNotNull(formResource, nameof(formResource));
        }

        public string Map(string query)
        {
            Ensure.String.IsNotNull(query, nameof(query));

            return _formResource.GetFields().Where(f => !f.Name.Equals(f.Label))
                .Aggregate(query, (q, field) =>
                {
                    var label = field.Label.Replace("'", "''");
                    // Quotes in the label are doubled first, and the label may carry dotted
                    // suffixes: with label Due Date and ID 7, 'Due Date.x' becomes '7.x'.
                    var pattern = $@"'({label.EscapeRegexSpecialCharacters()})(?:\.\w+)*'";
                    return Regex.Replace(q, pattern, match => match.Value.Replace(label, field.Id.ToString()));
                });
        }
    }
}
