// Stand-in for the Ensure.That library: the value that Ensure.That(value, name) wraps, and its
// fluent checks. Each check throws on failure and otherwise returns the checked value.

namespace EnsureThat
{
    public readonly struct Param<T>
    {
        public Param(string name, T value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public T Value { get; }

        public T IsNotNull()
        {
            return Ensure.Any.IsNotNull(Value, Name);
        }
    }

    public static class StringParamExtensions
    {
        public static string IsNotNullOrEmpty(this Param<string> param)
        {
            return Ensure.String.IsNotNullOrEmpty(param.Value, param.Name);
        }
    }

    public static class EnsureExtensions
    {
        /// <summary>
        /// value.Ensure(): the same wrapper as Ensure.That(value, name).
        /// </summary>
        public static Param<T> Ensure<T>(this T value, string name = null)
        {
            return new Param<T>(name, value);
        }
    }
}
