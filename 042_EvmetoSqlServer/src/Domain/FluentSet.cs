namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// The SET of one column in a fluent insert or update: To stores the value on the command and
    /// hands the command back.
    /// </summary>
    public sealed class FluentSet<T> : IFluentSet<T>
    {
        private readonly FluentCommandBase _command;
        private readonly string _name;

        public FluentSet(FluentCommandBase command, string name)
        {
            _command = command;
            _name = name;
        }

        public T To(object value)
        {
            _command.SetParameterValue(_name, value);
            return (T)(object)_command;
        }
    }
}
