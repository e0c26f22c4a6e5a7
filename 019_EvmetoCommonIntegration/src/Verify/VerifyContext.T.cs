namespace Evmeto.Common.Integration.Verify
{
    /// <summary>
    /// Type-specific verification context.
    /// </summary>
    /// <typeparam name="T">Data type of the target of the verification context.</typeparam>
    public class VerifyContext<T>
    {
        /// <summary>
        /// Create a new instance of the <see cref="VerifyContext{T}"/> class.
        /// </summary>
        /// <param name="name">Name of the input value.</param>
        /// <param name="value">Value to verify.</param>
        public VerifyContext(string name, T value)
        {
            // Name and value are fixed at construction, so the checks can return the same instance
            // without copying it.
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets the name of the verification target.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the value of the verification target.
        /// </summary>
        public T Value { get; private set; }
    }
}
