/*
 * Reports whether a filter operator needs an escape character. Only Contains, StartsWith, EndsWith
 * and DoesNotContain return true; every other operator returns false.
 */
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Oracle.Domain
{
    public static class FilterOperatorExtensions
    {
        public static bool IsEscapeCharRequired(this FilterOperator op)
        {
            switch (op)
            {
                case FilterOperator.Contains:
                case FilterOperator.StartsWith:
                case FilterOperator.EndsWith:
                case FilterOperator.DoesNotContain:
                    return true;
                default:
                    return false;
            }
        }
    }
}
