namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A failure of a processor's database work, carried back across the AppDomain boundary with
    /// its message.
    /// </summary>
    [Serializable]
    public class SqlException : Exception
    {
        public SqlException(string message)
            : base(message)
        {
        }

        protected SqlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
