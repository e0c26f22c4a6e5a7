/*
 * Builds, but does not throw, the exceptions this module raises, so call sites write throw
 * ExceptionFactory.X(...) and the user-facing wording stays in one place. The returned type groups
 * failures: ConnectionException for connection setup, MissingParameterException for absent or
 * unusable inputs, InvalidParameterValueException for rejected values, InvalidColumnException for
 * unknown column or input names, and ProcedureInfoException for unreadable procedure metadata.
 */
using System;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Oracle.Domain
{
    public static class ExceptionFactory
    {
        public static Exception ProcedureInfoException(string procedureName)
        {
            return new ProcedureInfoException("Failed to retrieve information for procedure '" + procedureName + "'.");
        }
        
        /// <summary>
        /// Returned when no license key is configured; the message includes a support contact.
        /// </summary>
        public static Exception MissingLicenseException()
        {
            return new ConnectionException("You must provide a license key. Please contact info@vendor.example for assistance.");
        }

        /// <summary>
        /// The name is the connection field the user left empty.
        /// </summary>
        public static Exception MissingConfigurationFieldException(string name)
        {
            return new ConnectionException("You must specify a value for the '" + name + "' field in your connection.");
        }

        /// <summary>
        /// The wording says parameter; MissingRequiredPropertyException below returns the same type
        /// with property in the text.
        /// </summary>
        public static Exception MissingRequiredParameterException(string name)
        {
            return new MissingParameterException("You must provide a value for the " + name + " parameter.");
        }

        public static Exception MissingRequiredPropertyException(string name)
        {
            var message = "You must provide a value for the " + name + " property.";

            return new MissingParameterException(message);
        }

        public static Exception NoInputsForUpdateException()
        {
            return new MissingParameterException("You must update at least one optional property.");
        }
        
        public static Exception NoFiltersException()
        {
            var message = "You must include at least one filter.";

            return new MissingParameterException(message);
        }

        public static Exception InputNotFoundException(string name)
        {
            var message = "The required input '" + name + "' was not found.";

            return new MissingParameterException(message);
        }
        
        /// <summary>
        /// The reason is appended verbatim, so the name Age with the reason "not a number" gives:
        /// Failed to set input 'Age'. Reason: not a number
        /// </summary>
        public static Exception InvalidParameterException(string name, string reason)
        {
            var message = "Failed to set input '" + name + "'. Reason: " + reason;

            return new InvalidParameterValueException(message);
        }

        /// <summary>
        /// Returns MissingParameterException, the same type as the missing-input methods.
        /// </summary>
        public static Exception ProcedureNotSupportedException(string name)
        {
            var message = "The stored procedure '" + name + "' contains parameters that are not supported.";

            return new MissingParameterException(message);
        }

        public static Exception MissingIdentityColumnException(string tableName)
        {
            var message = "The Monitor Rows activity requires the '" + tableName + "' to have an identity column.";

            return new InvalidColumnException(message);
        }

        public static Exception NullValueNotAllowedException(string columnName)
        {
            var message = "The column '" + columnName + "' does not allow NULL values.";

            return new InvalidParameterValueException(message);
        }

        public static Exception InvalidColumnException(string tableName, string columnName)
        {
            var message = "The column '" + columnName + "' is not a valid column for the table '" + tableName + "'.";

            return new InvalidColumnException(message);
        }

        /// <summary>
        /// Reuses InvalidColumnException for a procedure input name.
        /// </summary>
        public static Exception InvalidInputParameterException(string procedureName, string parameterName)
        {
            var message = "The input parameter '" + parameterName + "' is not a valid column for the procedure '" + procedureName + "'.";

            return new InvalidColumnException(message);
        }

        /// <summary>
        /// The one method returning a framework type, InvalidOperationException; GetSchemaTable
        /// returns it when the provider gives no schema table.
        /// </summary>
        public static Exception SchemaTableNullException(string tableName)
        {           
            return new InvalidOperationException("Failed to retrieve schema table information for table '" + tableName + "'.");
        }

        /// <summary>
        /// A null name is replaced with empty text; the procedure row reader passes the parameter
        /// name it read.
        /// </summary>
        public static Exception InvalidParameterDirectionException(string parameterName)
        {
            var message = "Unable to determine the direction of the '" + (parameterName ?? string.Empty) + "' parameter.";
            
            return new ProcedureInfoException(message);
        }
        
        /// <summary>
        /// Returned by the row reader when either parse of the type text fails; for a return value
        /// the name is ReturnValue.
        /// </summary>
        public static Exception InvalidParameterDataTypeException(string parameterName)
        {
            var message = "The parameter '" + (parameterName ?? string.Empty) + "' has a data type that is not supported.";
            
            return new ProcedureInfoException(message);
        }
    }
}
