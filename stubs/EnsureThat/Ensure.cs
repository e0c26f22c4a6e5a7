// Stand-in for the Ensure.That library: the entry points the parts call (Ensure.That, Ensure.Any,
// Ensure.String, Ensure.ExceptionFactory).
using EnsureThat.Enforcers;

namespace EnsureThat
{
    public static class Ensure
    {
        public static AnyArg Any { get; } = new AnyArg();

        public static StringArg String { get; } = new StringArg();

        public static IExceptionFactory ExceptionFactory { get; } = new DefaultExceptionFactory();

        /// <summary>
        /// Wraps a value and its parameter name for the fluent checks (IsNotNull, IsNotNullOrEmpty).
        /// </summary>
        public static Param<T> That<T>(T value, string name = null)
        {
            return new Param<T>(name, value);
        }
    }
}
