namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// Base of the cmdlets' processors. A processor is created inside its own AppDomain and
    /// reached by reference across the domain boundary; it works on the database through the
    /// fluent database it creates there.
    /// </summary>
    public abstract class CommandProcessorBase : MarshalByRefObject
    {
        /// <summary>
        /// Set by the factory after creation; the calling cmdlet unloads it when it is done.
        /// </summary>
        public AppDomain AppDomain { get; set; }

        protected IFluentDatabase Database { get; private set; }

        protected int CommandTimeout { get; set; }

        protected void CreateFluentDatabase(DatabaseSettings databaseSettings)
        {
            Database = new FluentDatabase(databaseSettings);
        }
    }
}
