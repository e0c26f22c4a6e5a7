/*
 * Records one named column value for either an insert VALUES list or an update SET list. The same
 * object implements both interfaces explicitly, and each To stores the value in the parent
 * builder's ParameterValues and hands back the parent so the fluent chain continues.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    internal class ValuesClauseBuilder : IValuesBuilder, ISetBuilder
    {
        private readonly CommandBuilderBase _parent;
        private readonly string _name;

        
        public ValuesClauseBuilder(CommandBuilderBase parent, string name)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name cannot be null or empty.");
            }

            _parent = parent;
            _name = name;
        }
        
        IInsertCommandBuilder IValuesBuilder.To(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Indexer assignment, so setting the same name twice keeps the last value; null is
            // rejected above, so this path never stores a null.
            _parent.ParameterValues[_name] = value;
            // The as cast yields null if the parent is not an insert builder.
            return _parent as IInsertCommandBuilder;
        }

        IUpdateCommandBuilder ISetBuilder.To(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            _parent.ParameterValues[_name] = value;
            return _parent as IUpdateCommandBuilder;
        }

        public IDbCommand Build(OracleConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            return _parent.Build(connection);
        }
    }
}
