/*
 * Carries a where clause for a parent command builder without holding state of its own.
 * CommandText and Build read through to the parent, and each And starts a condition on the named
 * column against that same parent.
 */
using System;
using System.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    internal class WhereClauseBuilder : IWhereClauseBuilder
    {
        private readonly CommandBuilderBase _parent;
        
        public WhereClauseBuilder(CommandBuilderBase parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _parent = parent;
        }

        public string CommandText
        {
            get
            {
                return _parent.CommandText;
            }
        }

        public IConditionBuilder And(string name)
        {
            if (name.IsNullOrEmpty())
            {
                throw new ArgumentException("Name cannot be null or empty.");
            }

            // Creates a new ConditionBuilder on each call; every condition shares the one parent.
            return new ConditionBuilder(_parent, name);
        }

        public IDbCommand Build(OracleConnection connection)
        {
            return _parent.Build(connection);
        }
    }
}
