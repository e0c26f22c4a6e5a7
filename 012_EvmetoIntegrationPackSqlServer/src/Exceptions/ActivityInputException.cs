using System;

namespace Evmeto.IntegrationPack.SqlServer.Exceptions
{
    /// <summary>
    /// An activity's inputs are missing or do not fit together.
    /// </summary>
    [Serializable]
    public class ActivityInputException : Exception
    {
        public ActivityInputException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A filter, output or option names a column that the table does not have.
    /// </summary>
    [Serializable]
    public class ColumnNotFoundException : Exception
    {
        public ColumnNotFoundException(string message) : base(message)
        {
        }
    }
}
