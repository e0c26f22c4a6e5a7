/*
 * Rewrites query text so each quoted field label becomes the field's numeric id; only fields whose
 * Name differs from Label are considered, each applied in turn to the previous result.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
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
            Ensure.That(query, nameof(query)).IsNotNull();

            return _formResource.GetFields()
                .Where(f => f.Name.Equals(f.Label) == false)
                .Aggregate(query, (q, field) =>
                {
                    var label = field.Label.Replace("'", "''");
                    // Apostrophes are doubled to match quoted text; e.g. label Short Description
                    // with id 8 turns 'Short Description' and 'Short Description.x' into '8' and
                    // '8.x'.
                    var pattern = @"'(" + label.EscapeRegexSpecialCharacters() + @")(?:\.\w+)*'";

                    return Regex.Replace(q, pattern, match =>
                        match.Value.Replace(label, field.Id.ToString()));
                });
        }
    }
}
