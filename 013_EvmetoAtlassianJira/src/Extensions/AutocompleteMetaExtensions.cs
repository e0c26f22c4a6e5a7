/*
 * Turns the operator strings listed in autocomplete metadata into one FilterOperator value. Each
 * recognised JQL symbol adds its matching member with a bitwise OR, so a single result gathers
 * every operator the field lists.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Extensions
{
    internal static class AutocompleteMetaExtensions
    {
        public static FilterOperator GetOperators(this AutocompleteMeta autocompleteMeta)
        {
            // Starts from the default value, which is also the result when Operators is empty or
            // holds no known symbol.
            FilterOperator filterOperator = default(FilterOperator);
            foreach (string operatorString in autocompleteMeta.Operators)
            {
                // Unknown strings match no case and are ignored, and continue moves straight on to
                // the next string; for example, =, != and in yield EqualTo | NotEqualTo.
                switch (operatorString)
                {
                    case "~":
                        {
                            filterOperator |= FilterOperator.Contains;
                            continue;
                        }
                    case "!~":
                        {
                            filterOperator |= FilterOperator.DoesNotContain;
                            continue;
                        }
                    case "=":
                        {
                            filterOperator |= FilterOperator.EqualTo;
                            continue;
                        }
                    case ">":
                        {
                            filterOperator |= FilterOperator.GreaterThan;
                            continue;
                        }
                    case ">=":
                        {
                            filterOperator |= FilterOperator.GreaterThanOrEqualTo;
                            continue;
                        }
                    case "<":
                        {
                            filterOperator |= FilterOperator.LessThan;
                            continue;
                        }
                    case "<=":
                        {
                            filterOperator |= FilterOperator.LessThanOrEqualTo;
                            continue;
                        }
                    case "!=":
                        {
                            filterOperator |= FilterOperator.NotEqualTo;
                            continue;
                        }
                }

            }
            return filterOperator;
        }
    }
}
