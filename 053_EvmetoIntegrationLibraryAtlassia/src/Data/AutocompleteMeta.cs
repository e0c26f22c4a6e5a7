/*
 * Describes one searchable field from autocomplete metadata and answers two questions about it.
 * ToClrType picks the CLR type its values take from the first listed type name. FilterSupported
 * decides from the display name, the Searchable flag and the operators whether the field can
 * appear in a filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class AutocompleteMeta
    {
        public string Value { get; set; }
        public string DisplayName { get; set; }
        public bool Auto { get; set; }
        public bool Orderable { get; set; }
        public bool Searchable { get; set; }
        public List<string> Operators { get; set; }
        public List<string> Types { get; set; }

        /// <summary>
        /// Only the first entry of Types counts, and an empty list or an unmatched name gives
        /// string. Types must be non-null because Any is called on it.
        /// </summary>
        public Type ToClrType()
        {
            if (Types.Any())
            {
                var firstType = Types.First();

                switch (firstType)
                {
                    case "java.util.Date":
                        return typeof(DateTime);
                    case "com.atlassian.jira.types.Duration":
                        return typeof(TimeSpan);
                    case "java.lang.Number":
                        return typeof(double);
                }
            }

            return typeof(string);
        }

        /// <summary>
        /// DisplayName and Operators must be non-null. The result is true only for a searchable
        /// field that offers at least one of the listed comparison or text-match operators, so a
        /// field whose only operator is "in" gives false.
        /// </summary>
        public bool FilterSupported()
        {
            if (DisplayName.Contains("Customer Request Type"))
            {
                return false;
            }

            if (!Operators.Any() || !Searchable)
            {
                return false;
            }

            if (!Operators
                .Where(x => x == "~" ||
                            x == "!~" ||
                            x == "=" ||
                            x == ">" ||
                            x == ">=" ||
                            x == "<" ||
                            x == "<=" ||
                            x == "!=")
                .Select(x => x).Any())
            {
                return false;
            }

            return true;
        }
    }
}
