/*
 * Turns one field, comparison operator and value into a filter clause of the form "name op value".
 * ToString joins the field name with the operator's short code and with the value. The value is
 * left bare for the listed numeric, Guid, Boolean and date types and quoted for any other type.
 * Both parts are virtual properties, so a subclass can change either one.
 */
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class IvantiFilter 
    {
        public IvantiFilter(Field field)
        {
            Field = field;
        }

        /// <summary>
        /// None is the value Op has when it is never set, and it has no short code, so ToString
        /// throws for it.
        /// </summary>
        public enum Operator
        {
            None = 0,
            Eq,
            NotEq,
            Gt,
            Gte,
            Lt,
            Lte,
        }

        public Field Field { get; }
        public Operator Op { get; set; }
        public object? Value { get; set; }

        public override string ToString()
        {
            // For example, a string field named Status with Op Eq and Value "Active" gives: Status
            // eq 'Active'.
            return FormatFilterExpression(Field, IvantiFilterOp, IvantiFilterValue);
        }

        private static string FormatFilterExpression(Field field, string ivantiOp, object? ivantiValue)
        {
            return $"{field.Name} {ivantiOp} {ivantiValue}";
        }

        protected virtual string IvantiFilterOp
        {
            get
            {
                switch (Op)
                {
                    case Operator.NotEq:
                        return "ne";
                    case Operator.Gt:
                        return "gt";
                    case Operator.Gte:
                        return "ge";
                    case Operator.Lt:
                        return "lt";
                    case Operator.Lte:
                        return "le";
                    case Operator.Eq:
                        return "eq";
                }

                // Reached for None or for any cast integer outside the named members.
                throw new IvantiServiceException($"IvantiFilter operator: {Op} is not a valid operator.");
            }
        }

        protected virtual object? IvantiFilterValue
        {
            get
            {
                switch (Field.DataType)
                {
                    case "Guid":
                    case "Boolean":
                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Decimal":
                        return Value;
                    case "Date":
                    case "DateTimeOffset":
                        return Value;
                    default:
                        // Other values are wrapped in single quotes with each embedded quote
                        // doubled, so O'Brien becomes 'O''Brien' and a null Value becomes ''.
                        return $"'{Value?.ToString()?.Replace("'", "''")}'";
                }
            }
        }
    }
}
