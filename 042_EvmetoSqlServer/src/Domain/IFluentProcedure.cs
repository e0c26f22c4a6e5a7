using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This interface represents an abstraction over a fluent-api that allows a user to invoke a stored procedure
    /// against a database.
    /// </summary>
    public interface IFluentProcedure
    {
        /// <summary>
        /// This method executes a stored procedure that does not return a value against a database.
        /// </summary>
        /// <returns>
        /// A hashtable containing the output and return values from the procedure.
        /// </returns>
        PSObject ExecuteNonQuery();

        /// <summary>
        /// This method executes the stored procedure that returns collection of values, against a database,
        /// and returns the result set as a list of <see cref="PSObject"/>
        /// </summary>
        /// <returns>
        /// A list of <see cref="PSObject"/>
        /// </returns>
        IEnumerable<PSObject> ExecuteQuery();

        /// <summary>
        /// This method executes a stored procedure as a scaler function against a database and return a result.
        /// </summary>
        /// <returns>
        /// A single value as the result of the stored procedure execution.
        /// </returns>
        object ExecuteScaler();

        /// <summary>
        /// Specifies a command execution timeout for the procedure execution
        /// </summary>
        /// <param name="value">
        /// A value in seconds.
        /// </param>
        /// <returns>
        /// Another instance of <see cref="IFluentProcedure"/> to allow further configuration
        /// </returns>
        IFluentProcedure Timeout(int value);

        /// <summary>
        /// Provide the values or parameters of the stored procedure to be invoked.
        /// </summary>
        /// <param name="values">
        /// A hashtable of key-value pairs for the parameters of the stored procedure to be invoked.
        /// </param>
        /// <returns>
        /// Another instance of <see cref="IFluentProcedure"/> to allow further configuration
        /// </returns>
        IFluentProcedure Values(Hashtable values);

        /// <summary>
        /// Configure a parameter for the stored procedure to be invoked.
        /// </summary>
        /// <param name="name">
        /// Name of the parameter
        /// </param>
        /// <param name="value">
        /// Value of the parameters
        /// </param>
        /// <returns>
        /// Another instance of <see cref="IFluentProcedure"/> to allow further configuration
        /// </returns>
        IFluentProcedure WithParameter(string name, object value);
    }
}
