namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This is a fluent API abstraction of the SET command of an UPDATE command
    /// </summary>
    /// <typeparam name="T">
    /// The type of the fluent API interface.
    /// </typeparam>
    public interface IFluentSet<T>
    {
        /// <summary>
        /// this sets the value of a column to the value specified.
        /// </summary>
        /// <param name="value">
        /// the value of the column
        /// </param>
        /// <returns>
        /// An instance of the type <typeparamref name="T"/>
        /// </returns>
        T To(object value);
    }
}
