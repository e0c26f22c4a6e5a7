/*
 * Reads Jira JQL field metadata to decide how a field can be filtered. GetDataType picks a .NET
 * type from the first reported type name, and FilterSupported decides whether the field may be
 * offered as a filter at all. GetOperators turns the operator strings into FilterOperator flags.
 * The three extension methods share no state and can be called in any order.
 */
using System.Linq;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Internal
{
    internal static class AutoCompleteDataExtensions
    {
        /// <summary>
        /// Only the first entry of Types is looked at. An empty list gives null, which falls to the
        /// default and yields string. Durations map to TimeSpan and numbers to double, while dates
        /// and any other type stay string.
        /// </summary>
        public static System.Type GetDataType(this JqlFieldMetadata source)
        {
            switch (source.Types.FirstOrDefault())
            {
                case "java.util.Date":
                    return typeof(string);
                case "com.atlassian.jira.types.Duration":
                    return typeof(System.TimeSpan);
                case "java.lang.Number":
                    return typeof(double);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// A field passes only if it is searchable, its display name does not contain the text
        /// "Customer Request Type", and it offers at least one of the seven operators listed below.
        /// A field whose only operator is "!=" is rejected, even though GetOperators maps that
        /// operator.
        /// </summary>
        public static bool FilterSupported(this JqlFieldMetadata source)
        {
            if (!source.Searchable)
                return false;

            if (source.DisplayName.Contains("Customer Request Type"))
                return false;

            return source.Operators.Any(x =>
                {
                    switch (x)
                    {
                        case "~":
                        case "!~":
                        case "=":
                        case ">":
                        case ">=":
                        case "<":
                        case "<=":
                            return true;
                        default:
                            return false;
                    }
                });

        }

        /// <summary>
        /// Builds a flag set from the field's operators; unknown operators are ignored, and a field
        /// with none of the listed ones gives no operator (0). For example "=" and "~" give
        /// EqualTo | Contains.
        /// </summary>
        public static FilterOperator GetOperators(this JqlFieldMetadata autocompleteMeta)
        {
            var retVal = default(FilterOperator);

            foreach (var operators in autocompleteMeta.Operators)
            {
                switch (operators)
                {
                    case "~":
                        retVal |= FilterOperator.Contains;
                        break;
                    case "!~":
                        retVal |= FilterOperator.DoesNotContain;
                        break;
                    case "=":
                        retVal |= FilterOperator.EqualTo;
                        break;
                    case ">":
                        retVal |= FilterOperator.GreaterThan;
                        break;
                    case ">=":
                        retVal |= FilterOperator.GreaterThanOrEqualTo;
                        break;
                    case "<":
                        retVal |= FilterOperator.LessThan;
                        break;
                    case "<=":
                        retVal |= FilterOperator.LessThanOrEqualTo;
                        break;
                    case "!=":
                        retVal |= FilterOperator.NotEqualTo;
                        break;
                }
            }

            return retVal;
        }

    }
}
