/*
 * Builds the user-facing exceptions raised when activity inputs break a rule, or when a table,
 * column or procedure lacks what an activity needs. Most members only construct and return the
 * exception, so callers write "throw ExceptionFactory.X(...)", as DesignContext.AddParameters does
 * for an unsupported procedure. Input problems become ActivityInputException, and column problems
 * become ColumnNotFoundException.
 */
using Evmeto.IntegrationPack.SqlServer.Exceptions;
using System;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public static class ExceptionFactory
    {
        public static Exception MissingRequiredPropertyException(string name)
        {
            return new ActivityInputException($"You must provide a value for the {name} property.");
        }

        /// <summary>
        /// These messages chain paging rules together: Fetch Next needs Offset, and Offset needs
        /// Order By, so a paged query must set all three.
        /// </summary>
        public static Exception CannotUseFetchWithoutOffset()
        {
            return new ActivityInputException("The 'Fetch Next' property can only be used in conjunction with the 'Offset' property.");
        }

        public static Exception CannotUseOffsetWithoutOrderBy()
        {
            return new ActivityInputException("The 'Offset' property can only be used in conjunction with the 'Order By' property.");
        }

        public static Exception CannotUseWithTimesWithoutTop()
        {
            return new ActivityInputException("The 'With Ties' property can only be used in conjunction with the 'Select Top' property.");
        }

        public static Exception CannotUsePercentWithoutTop()
        {
            return new ActivityInputException("The 'As Percentage' property can only be used in conjunction with the 'Select Top' property.");
        }

        /// <summary>
        /// Select Top and Offset exclude each other, so With Ties and As Percentage, which both
        /// need Select Top, cannot be combined with Offset either.
        /// </summary>
        public static Exception CannotUseOffsetAndTop()
        {
            return new ActivityInputException("You cannot use the 'Select Top' and 'Offset' properties at the same time.");
        }

        public static Exception NoInputsForUpdateException()
        {
            return new ActivityInputException("You must include at least one property that is associated with a table column.");
        }

        public static Exception NoFiltersException()
        {
            return new ActivityInputException("You must include at least one filter.");
        }

        public static Exception InputNotFoundException(string name)
        {
            return new ActivityInputException($"The required input '{name}' was not found.");
        }

        /// <summary>
        /// The name and reason are inserted as given; for example, name "Age" and reason "not a
        /// number" give "Failed to set input 'Age'. Reason: not a number".
        /// </summary>
        public static Exception InvalidInputException(string name, string reason)
        {
            return new ActivityInputException($"Failed to set input '{name}'. Reason: {reason}");
        }

        public static Exception ProcedureNotSupportedException(string name)
        {
            return new ActivityInputException($"The stored procedure '{name}' contains parameters that are not supported.");
        }

        /// <summary>
        /// Reported as a ColumnNotFoundException, the same type used for a missing display name,
        /// rather than as an input error.
        /// </summary>
        public static Exception MissingIdentityColumnException(string tableName)
        {
            return new ColumnNotFoundException($"The Monitor Rows activity requires the '{tableName}' table to have an identity column.");
        }

        public static Exception ColumnNotFoundException(string displayName)
        {
            throw new ColumnNotFoundException($"Unable to find a table column with the display name '{displayName}'.");
        }
    }
}
